/*
 * The heartbeat interval, plus four heartbeat status codes numbered 0 to 3.
 */
namespace AppConfig {
    public static class HeartBeatConfig {
        public const int Interval = 30;
        public const int IsReceived = 0;
        public const int IsSended = 1;
        public const int IsOpened = 2;
        public const int IsClosed = 3;
    }
}
