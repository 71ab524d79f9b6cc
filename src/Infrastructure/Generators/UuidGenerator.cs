using System;

namespace Authorization.Infrastructure.Generators
{
    internal static class UuidGenerator
    {
        /// <summary>
        /// A time-ordered, version-7 UUID in its usual string form.
        /// </summary>
        public static string CreateV7()
        {
            return Guid.CreateVersion7().ToString();
        }
    }
}
