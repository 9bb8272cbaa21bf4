/*
 * Two string constants used as storage keys, named by purpose.
 */
namespace AppConfig {
    public static class SaveConfig {
        public const string Uid = "Uid";
        public const string CellKey = "Cel";
    }
}
