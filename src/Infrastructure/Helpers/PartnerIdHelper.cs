namespace Authorization.Infrastructure.Helpers
{
    /// <summary>
    /// A game id such as "silk-ru" ends in the language of its region, "ru" or "eu".
    /// </summary>
    internal static class PartnerIdHelper
    {
        public static string GetLangByPartnerId(string toPartnerId)
        {
            return toPartnerId.Substring(toPartnerId.LastIndexOf('-') + 1);
        }

        /// <summary>
        /// The partner id of 4game itself in that region, sent as the partner a request comes
        /// from.
        /// </summary>
        public static string GetForgamePartnerId(string lang)
        {
            return "4game-" + lang;
        }
    }
}
