/*
 * HTTP authentication schemes, with Unknown as the default zero value.
 */
namespace BestHTTP.Authentication {
    public enum AuthenticationTypes {
        Unknown,
        Basic,
        Digest
    }
}
