using System;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Ordered by severity. A level logs its own messages and those above it, so None, the last
    /// value, logs nothing and All logs everything.
    /// </summary>
    public enum Loglevels
    {
        /// <summary>
        /// All log message will be logged.
        /// </summary>
        All,

        /// <summary>
        /// Informational, Warning, Error and Exception messages will be logged.
        /// </summary>
        Information,

        /// <summary>
        /// Warning, Error and Exception messages will be logged.
        /// </summary>
        Warning,

        /// <summary>
        /// Error and Exception messages will be logged.
        /// </summary>
        Error,

        /// <summary>
        /// Only Exception messages will be logged.
        /// </summary>
        Exception,

        /// <summary>
        /// No messages will be logged.
        /// </summary>
        None
    }

    /// <summary>
    /// Each call takes a division string naming the area the message comes from. Exception also
    /// carries the thrown object.
    /// </summary>
    public interface ILogger
    {
        Loglevels Level { get; set; }

        string FormatVerbose { get; set; }
        string FormatInfo { get; set; }
        string FormatWarn { get; set; }
        string FormatErr { get; set; }
        string FormatEx { get; set; }

        void Verbose(string division, string verb);
        void Information(string division, string info);
        void Warning(string division, string warn);
        void Error(string division, string err);
        void Exception(string division, string msg, Exception ex);
    }
}
