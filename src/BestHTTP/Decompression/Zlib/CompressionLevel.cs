namespace BestHTTP.Decompression.Zlib {
    public enum CompressionLevel
    {
        None = 0,
        /// <summary>
        /// Level0 is an alias of None; both mean 0.
        /// </summary>
        Level0 = 0,

        /// <summary>
        /// The fastest but least effective compression.
        /// </summary>
        BestSpeed = 1,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,

        /// <summary>
        /// A good tradeoff between speed and effectiveness.
        /// </summary>
        Default = 6,
        /// <summary>
        /// Default and Level6 share 6, so either name gives the same level.
        /// </summary>
        Level6 = 6,

        Level7 = 7,
        Level8 = 8,

        /// <summary>
        /// The slowest but best compression.
        /// </summary>
        BestCompression = 9,
        Level9 = 9
    }
}
