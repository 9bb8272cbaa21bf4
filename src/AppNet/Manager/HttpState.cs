/*
 * Integer result codes for HTTP calls: zero is failure, one is success.
 */
namespace AppNet.Manager {
    public static class HttpState {
        public const int Failure = 0;
        public const int Success = 1;
    }
}
