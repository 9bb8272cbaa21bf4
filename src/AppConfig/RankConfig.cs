/*
 * Two count limits, one for the world rank list and one for the player's own.
 */
namespace AppConfig {
    public static class RankConfig {
        public const int LimitCountWorld = 20;
        public const int LimitCountMine = 20;
    }
}
