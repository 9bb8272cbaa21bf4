/*
 * Internal selector for which deflate routine processes the input.
 */
namespace BestHTTP.Decompression.Zlib {
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
