namespace Authorization.Infrastructure.CommandLine.Enums
{
    /// <summary>
    /// Argument is positional; Option is given as "--name=value".
    /// </summary>
    internal enum CommandLineParameterType
    {
        Argument,
        Option
    }
}
