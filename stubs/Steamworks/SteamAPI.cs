// Stand-in for the Steamworks.NET store client: SteamAPI (init, callbacks, shutdown). Every
// asynchronous call completes at once in process; its result waits in a queue until
// RunCallbacks hands it to the CallResult set for it. Host-facing: the signed-in user's id and
// name.

using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        // Host-facing: the one signed-in user.
        public static ulong userId = 1;
        public static string userName = "Player";

        private static ulong s_lastCall;
        private static List<KeyValuePair<ulong, object>> s_completed = new List<KeyValuePair<ulong, object>>();
        private static Dictionary<ulong, Action<ulong, object>> s_waiting = new Dictionary<ulong, Action<ulong, object>>();

        public static bool Init()
        {
            return true;
        }

        public static void Shutdown()
        {
            s_completed.Clear();
            s_waiting.Clear();
        }

        // Delivers the results completed before this call; calls made by the handlers are
        // delivered by the next RunCallbacks. A result nobody waits for is dropped.
        public static void RunCallbacks()
        {
            if (s_completed.Count == 0)
            {
                return;
            }
            List<KeyValuePair<ulong, object>> completed = s_completed;
            s_completed = new List<KeyValuePair<ulong, object>>();
            foreach (KeyValuePair<ulong, object> call in completed)
            {
                Action<ulong, object> deliver;
                if (s_waiting.TryGetValue(call.Key, out deliver))
                {
                    s_waiting.Remove(call.Key);
                    deliver(call.Key, call.Value);
                }
            }
        }

        internal static SteamAPICall_t Complete(object result)
        {
            s_lastCall++;
            s_completed.Add(new KeyValuePair<ulong, object>(s_lastCall, result));
            SteamAPICall_t call = new SteamAPICall_t();
            call.m_SteamAPICall = s_lastCall;
            return call;
        }

        internal static void WaitFor(ulong call, Action<ulong, object> deliver)
        {
            s_waiting[call] = deliver;
        }
    }
}
