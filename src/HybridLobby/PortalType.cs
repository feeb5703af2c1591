/*
 * Enumerates the kinds of lobby portal, including secret and downloadable ones.
 */
#region

using UnityEngine;

#endregion

namespace HybridLobby
{
    public enum PortalType
    {
        LocalGame,
        Downloaded,
        Secret,
        SecretUnlocked,
        AvailableForDownload
    }
}
