using System;

namespace Authorization.Core.Guards
{
    /// <summary>
    /// Parses guard API method values into <see cref="GuardMethod"/>.
    /// </summary>
    internal static class GuardMethodParser
    {
        /// <summary>
        /// Parses guard API method values into <see cref="GuardMethod"/>.
        /// </summary>
        public static GuardMethod Parse(string code, string session, string method)
        {
            // Returns Unknown unless all three values are present, so a partly filled guard input
            // starts a fresh flow.
            if (string.IsNullOrWhiteSpace(code) ||
                string.IsNullOrWhiteSpace(session) ||
                string.IsNullOrWhiteSpace(method))
            {
                return GuardMethod.Unknown;
            }

            // The method name is matched without regard to case, so "AddTrustedComputer" and
            // "addtrustedcomputer" give the same result.
            switch (method.ToLowerInvariant())
            {
                case "login":
                    return GuardMethod.Login;
                case "addtrustedcomputer":
                    return GuardMethod.AddTrustedComputer;
                default:
                    return GuardMethod.Unknown;
            }
        }
    }
}
