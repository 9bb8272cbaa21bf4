/*
 * Selects how request form data is encoded, or picks one automatically.
 */
namespace BestHTTP.Forms {
    public enum HTTPFormUsage
    {
        Automatic,
        UrlEncoded,
        Multipart,
        Unity
    }
}
