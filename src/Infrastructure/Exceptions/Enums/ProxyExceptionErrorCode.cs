/*
 * Codes an ExceptionApp carries for proxy failures, running from missing or bad settings through
 * connection and authentication outcomes to InternalError. ProtocolMissing is zero, so a
 * default-valued code reads as ProtocolMissing.
 */
namespace Authorization.Infrastructure.Exceptions.Enums
{
    internal enum ProxyExceptionErrorCode
    {
        ProtocolMissing,
        UnsupportedProtocol,
        HostMissing,
        PortMissing,
        PortOutOfRange,
        UsernameMissing,
        PasswordMissing,
        OptionsCreationFailed,
        ConnectionTimeout,
        ConnectionRefused,
        NetworkUnavailable,
        ProtocolMismatch,
        ProtocolNotDetected,
        AuthenticationRequired,
        AuthenticationMethodNotAccepted,
        AuthenticationFailed,
        ConnectionDenied,
        TargetUnreachable,
        TargetConnectionRefused,
        InvalidResponse,
        InternalError
    }
}
