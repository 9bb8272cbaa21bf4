/*
 * Holds a single display cap that other game code reads.
 */
namespace AppConfig {
    public static class NewCoinConfig {

        /// <summary>
        /// 游戏中实时货币飘动，最多显示数量
        /// </summary>
        public const int MaxShowCount = 10;
    }
}
