/*
 * Deflate strategy selector whose values match zlib's standard strategy constants.
 */
namespace BestHTTP.Decompression.Zlib {
    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
