// Stand-in for the Steamworks.NET store client: CallResult<T> (the result of one asynchronous
// call, delivered by SteamAPI.RunCallbacks) and Callback<T> (a broadcast; the stand-in raises
// none, as the overlay never opens).

namespace Steamworks
{
    public sealed class CallResult<T> where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;
        private ulong m_hAPICall;

        private CallResult(APIDispatchDelegate func)
        {
            m_Func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        // Waits for this call's result; a call set before and not yet delivered is dropped.
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                m_Func = func;
            }
            m_hAPICall = hAPICall.m_SteamAPICall;
            if (m_hAPICall != 0)
            {
                SteamAPI.WaitFor(m_hAPICall, Deliver);
            }
        }

        private void Deliver(ulong call, object result)
        {
            if (call != m_hAPICall)
            {
                return;
            }
            m_hAPICall = 0;
            if (result is T && m_Func != null)
            {
                m_Func((T)result, false);
            }
        }
    }

    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private Callback()
        {
        }

        // The handler is never called: nothing the stand-in does raises a broadcast.
        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>();
        }
    }
}
