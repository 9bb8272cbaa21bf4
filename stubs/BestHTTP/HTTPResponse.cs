// Stand-in for BestHTTP's HTTPResponse: status, reason and body of a finished request.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; private set; }

        /// <summary>
        /// The reason phrase of the status line, e.g. "OK" or "Not Found".
        /// </summary>
        public string Message { get; private set; }

        public byte[] Data { get; private set; }

        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }

        public HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message ?? string.Empty;
            Data = data ?? new byte[0];
        }
    }
}
