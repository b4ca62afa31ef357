// Stand-in for the Steamworks.NET store client: SteamUserStats, with the store's servers kept
// in memory. Achievements are per-name flags. Leaderboards hold, for each user, the score and
// details that user uploaded; ranks count from 1, best score first (higher is better unless
// the board sorts ascending), equal scores in the order they were reached.

using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private class Entry
        {
            public ulong user;
            public int score;
            public int[] details;
            public long reached;
        }

        private class Board
        {
            public string name;
            public ELeaderboardSortMethod sort;
            public List<Entry> entries = new List<Entry>();
        }

        private class Row
        {
            public LeaderboardEntry_t entry;
            public int[] details;
        }

        private static HashSet<string> s_achieved = new HashSet<string>();
        private static List<Board> s_boards = new List<Board>();                  // handle = index + 1
        private static Dictionary<ulong, List<Row>> s_downloads = new Dictionary<ulong, List<Row>>();
        private static ulong s_lastDownload;
        private static long s_lastUpload;

        // Each signed-in user has flags of their own.
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            // Here any non-null name counts as a defined achievement, while Steam returns false
            // for a name the app does not define or before the user's stats have been received.
            pbAchieved = pchName != null && s_achieved.Contains(SteamAPI.userId + "/" + pchName);
            return pchName != null;
        }

        /// <summary>
        /// Any non-null name is accepted and counts at once, while Steam rejects an undefined name
        /// and needs StoreStats to send the change to its servers.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            if (pchName == null)
            {
                return false;
            }
            s_achieved.Add(SteamAPI.userId + "/" + pchName);
            return true;
        }

        public static bool StoreStats()
        {
            // Always true and sends nothing here, because SetAchievement already records each
            // flag, while Steam's StoreStats uploads the changed stats and achievements and can
            // fail.
            return true;
        }

        // Completes with m_bLeaderboardFound 0 when no board has this name.
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            int index = s_boards.FindIndex(b => b.name == pchLeaderboardName);
            if (index >= 0)
            {
                result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)(index + 1));
                result.m_bLeaderboardFound = 1;
            }
            return SteamAPI.Complete(result);
        }

        // An existing board keeps its sort method.
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            if (pchLeaderboardName != null && s_boards.FindIndex(b => b.name == pchLeaderboardName) < 0)
            {
                Board board = new Board();
                board.name = pchLeaderboardName;
                board.sort = eLeaderboardSortMethod;
                s_boards.Add(board);
            }
            return FindLeaderboard(pchLeaderboardName);
        }

        // Uploads for the signed-in user. KeepBest (and None) replaces the user's entry only with
        // a better score; ForceUpdate always replaces it. The details go with the score.
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_nScore = nScore;
            Board board = GetBoard(hSteamLeaderboard);
            if (board != null)
            {
                ulong user = SteamAPI.userId;
                List<Entry> ranked = Ranked(board);
                Entry entry = ranked.Find(e => e.user == user);
                result.m_nGlobalRankPrevious = entry == null ? 0 : ranked.IndexOf(entry) + 1;
                bool replace = entry == null
                    || eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate
                    || Better(board, nScore, entry.score);
                if (replace)
                {
                    bool changed = entry == null || entry.score != nScore;
                    if (entry == null)
                    {
                        entry = new Entry();
                        entry.user = user;
                        board.entries.Add(entry);
                    }
                    // The only limit here is the array's length, while Steam accepts at most 64
                    // details per entry.
                    int count = Math.Max(0, Math.Min(cScoreDetailsCount, pScoreDetails == null ? 0 : pScoreDetails.Length));
                    entry.details = new int[count];
                    Array.Copy(pScoreDetails ?? new int[0], entry.details, count);
                    entry.score = nScore;
                    entry.reached = ++s_lastUpload;
                    result.m_bScoreChanged = (byte)(changed ? 1 : 0);
                }
                result.m_nGlobalRankNew = Ranked(board).IndexOf(entry) + 1;
                result.m_bSuccess = 1;
                SteamFriends.Remember(user, SteamAPI.userName);
            }
            return SteamAPI.Complete(result);
        }

        // Global: the ranks nRangeStart to nRangeEnd, both included. GlobalAroundUser: the ranks
        // from the user's rank + nRangeStart to the user's rank + nRangeEnd. Friends: the user's
        // own entry (the stand-in's user has no friends). Users: nothing. The entries are those
        // of the moment of the call.
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            List<Row> rows = new List<Row>();
            Board board = GetBoard(hSteamLeaderboard);
            if (board != null)
            {
                List<Entry> ranked = Ranked(board);
                int own = ranked.FindIndex(e => e.user == SteamAPI.userId) + 1;       // 0: no entry
                int first = nRangeStart;
                int last = nRangeEnd;
                if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                {
                    first = own + nRangeStart;
                    last = own == 0 ? 0 : own + nRangeEnd;
                }
                else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
                {
                    first = own;
                    last = own;
                }
                else if (eLeaderboardDataRequest != ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
                {
                    last = 0;
                }
                for (int rank = Math.Max(first, 1); rank <= Math.Min(last, ranked.Count); rank++)
                {
                    Entry entry = ranked[rank - 1];
                    Row row = new Row();
                    row.entry.m_steamIDUser.m_SteamID = entry.user;
                    row.entry.m_nGlobalRank = rank;
                    row.entry.m_nScore = entry.score;
                    row.entry.m_cDetails = entry.details.Length;
                    row.details = (int[])entry.details.Clone();
                    rows.Add(row);
                }
            }
            s_lastDownload++;
            s_downloads[s_lastDownload] = rows;
            result.m_hSteamLeaderboardEntries.m_SteamLeaderboardEntries = s_lastDownload;
            result.m_cEntryCount = rows.Count;
            return SteamAPI.Complete(result);
        }

        // Reads entry `index` of a download; copies up to cDetailsMax of its details into pDetails.
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = new LeaderboardEntry_t();
            List<Row> rows;
            if (!s_downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out rows) || index < 0 || index >= rows.Count)
            {
                return false;
            }
            Row row = rows[index];
            pLeaderboardEntry = row.entry;
            if (pDetails != null)
            {
                int count = Math.Max(0, Math.Min(Math.Min(cDetailsMax, pDetails.Length), row.details.Length));
                Array.Copy(row.details, pDetails, count);
            }
            return true;
        }

        private static Board GetBoard(SteamLeaderboard_t handle)
        {
            ulong index = handle.m_SteamLeaderboard;
            return index >= 1 && index <= (ulong)s_boards.Count ? s_boards[(int)index - 1] : null;
        }

        private static bool Better(Board board, int score, int than)
        {
            return board.sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? score < than : score > than;
        }

        private static List<Entry> Ranked(Board board)
        {
            List<Entry> ranked = new List<Entry>(board.entries);
            ranked.Sort((a, b) =>
            {
                if (a.score != b.score)
                {
                    return Better(board, a.score, b.score) ? -1 : 1;
                }
                return a.reached.CompareTo(b.reached);
            });
            return ranked;
        }
    }
}
