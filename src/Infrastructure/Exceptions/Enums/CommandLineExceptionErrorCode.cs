/*
 * Codes an ExceptionApp carries for command-line failures; None is zero, so a default-valued code
 * reads as None.
 */
namespace Authorization.Infrastructure.Exceptions.Enums
{
    internal enum CommandLineExceptionErrorCode
    {
        None,
        InvalidOptionFormat,
        DuplicateOption,
        TooManyArguments,
        RequiredArgumentMissing,
        RequiredOptionMissing,
        RequiredArgumentAndOptionMissing,
        InternalError
    }
}
