using System;

namespace Authorization.Infrastructure.Exceptions
{
    /// <summary>
    /// A failure the program reports by its error code: one of AuthorizationExceptionErrorCode,
    /// ProxyExceptionErrorCode or CommandLineExceptionErrorCode.
    /// </summary>
    internal sealed class ExceptionApp : Exception
    {
        public ExceptionApp(Enum errorCode, string message)
            : this(errorCode, message, null)
        {
        }

        public ExceptionApp(Enum errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public Enum ErrorCode { get; }
    }
}
