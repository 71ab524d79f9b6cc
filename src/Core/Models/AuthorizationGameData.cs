/*
 * Derives the game's language and source partner id from the target partner id alone.
 */
using Authorization.Infrastructure.Helpers;

namespace Authorization.Core.Models
{
    internal sealed class AuthorizationGameData
    {
        public string ToPartnerId { get; }
        public string FromPartnerId { get; }
        public string Lang { get; }

        public AuthorizationGameData(
            string toPartnerId)
        {
            ToPartnerId = toPartnerId;
            Lang = PartnerIdHelper.GetLangByPartnerId(toPartnerId);
            // Lang must be assigned first, because the source partner id is computed from it.
            FromPartnerId = PartnerIdHelper.GetForgamePartnerId(Lang);
        }
    }
}
