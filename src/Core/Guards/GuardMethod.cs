namespace Authorization.Core.Guards
{
    /// <summary>
    /// The guard step a run continues; Unknown, the default, starts a fresh flow.
    /// </summary>
    internal enum GuardMethod
    {
        Unknown,
        Login,
        AddTrustedComputer
    }
}
