namespace BestHTTP.Decompression.Zlib {
    /// <summary>
    /// Internal results telling the deflate loop whether to continue, flush or stop.
    /// </summary>
    internal enum BlockState
    {
        /// <summary>
        /// need more data
        /// </summary>
        NeedMore,

        /// <summary>
        /// block done
        /// </summary>
        BlockDone,

        /// <summary>
        /// finish started, need only more output at next deflate
        /// </summary>
        FinishStarted,

        /// <summary>
        /// finish done, accept no more input or output
        /// </summary>
        FinishDone
    }
}
