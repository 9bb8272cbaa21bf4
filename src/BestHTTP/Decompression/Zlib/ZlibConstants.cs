/*
 * Zlib limits and result codes: window bits max out at 15, result codes follow zlib's Z_ values,
 * and working buffers default to 16384 with a minimum of 1024.
 */
namespace BestHTTP.Decompression.Zlib {
    public static class ZlibConstants
    {

        public const int WindowBitsMax = 15;
        public const int WindowBitsDefault = 15;

        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_NEED_DICT = 2;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        public const int Z_BUF_ERROR = -5;

        public const int WorkingBufferSizeDefault = 1024 * 16;
        public const int WorkingBufferSizeMin = 1024;

    }
}
