// Stand-in for the Steamworks.NET store client: SteamFriends, reduced to the names of users.
// The stand-in knows the signed-in user's name and the names of the users that uploaded a
// leaderboard score.

using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamFriends
    {
        private static Dictionary<ulong, string> s_names = new Dictionary<ulong, string>();

        // The user's name, or "" for a user the stand-in does not know.
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (steamIDFriend.m_SteamID == SteamAPI.userId)
            {
                return SteamAPI.userName ?? "";
            }
            string name;
            return s_names.TryGetValue(steamIDFriend.m_SteamID, out name) ? name : "";
        }

        internal static void Remember(ulong user, string name)
        {
            s_names[user] = name ?? "";
        }
    }
}
