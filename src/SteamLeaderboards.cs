using UnityEngine;

#if !UNITY_ANDROID && !UNITY_IPHONE
using Steamworks;
#endif

/// <summary>
/// Persists across scenes and uploads arcade scores to the leaderboard that LeaderboardScreen
/// reads. The chosen character goes with each score as its one detail value.
/// </summary>
public class SteamLeaderboards : MonoBehaviour
{
    public static SteamLeaderboards instance;
#if !UNITY_ANDROID && !UNITY_IPHONE
    private SteamLeaderboard_t m_SteamLeaderboard = new SteamLeaderboard_t((System.UInt64)0);
    private int scoreToUpload;
    private CallResult<LeaderboardFindResult_t> OnLeaderboardFindResultCallResult;
    private CallResult<LeaderboardScoreUploaded_t> OnLeaderboardScoreUploadedCallResult;
#endif

    private void Awake()
    {
        DontDestroyOnLoad(this);
        instance = this;

        // Made here rather than in Start so an upload is possible as soon as instance is set.
        #if !UNITY_ANDROID && !UNITY_IPHONE
        OnLeaderboardFindResultCallResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
        OnLeaderboardScoreUploadedCallResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);
        #endif
    }

    /// <summary>
    /// Steam keeps the best score. The leaderboard is looked up (and made if missing) before
    /// each upload.
    /// </summary>
    public void UploadScore(int score)
    {
        #if !UNITY_ANDROID && !UNITY_IPHONE
        if (SteamManager.Initialized)
        {
            scoreToUpload = score;
            SteamAPICall_t hSteamAPICall = SteamUserStats.FindOrCreateLeaderboard("biolab_wars_arcade", ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
            OnLeaderboardFindResultCallResult.Set(hSteamAPICall);
        }
        #endif
    }

    #if !UNITY_ANDROID && !UNITY_IPHONE
    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (!bIOFailure && pCallback.m_bLeaderboardFound != 0)
        {
            m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
            UploadLeaderboardScore();
        }
    }

    private void UploadLeaderboardScore()
    {
        SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, scoreToUpload, new int[] { Globals.selectedChar }, 1);
        OnLeaderboardScoreUploadedCallResult.Set(hSteamAPICall);
    }

    private void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        if (bIOFailure || pCallback.m_bSuccess == 0)
        {
            Debug.Log("SteamLeaderboards: score upload failed");
        }
    }
    #endif
}
