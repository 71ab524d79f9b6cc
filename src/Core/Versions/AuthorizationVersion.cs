namespace Authorization.Core.Versions
{
    /// <summary>
    /// V1 is the password flow, V2 the e-mail sign-in flow.
    /// </summary>
    internal enum AuthorizationVersion
    {
        V1,
        V2
    }
}
