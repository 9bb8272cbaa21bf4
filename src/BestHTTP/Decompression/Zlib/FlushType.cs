/*
 * Flush modes whose zero-based values match zlib's flush constants.
 */
namespace BestHTTP.Decompression.Zlib {
    public enum FlushType
    {
        None,
        Partial,
        Sync,
        Full,
        Finish
    }
}
