using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

#if !UNITY_ANDROID && !UNITY_IPHONE
using Steamworks;
#endif

public class LeaderboardScreen : MonoBehaviour
{
    public Music.AudioClipType musicToPlay = Music.AudioClipType.Menu;
    public List<LeaderboardEntry> leaderboardEntries = new List<LeaderboardEntry>();
#if !UNITY_ANDROID && !UNITY_IPHONE
    private SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
    private SteamLeaderboard_t m_SteamLeaderboard = new SteamLeaderboard_t(0);
    private CallResult<LeaderboardFindResult_t> OnLeaderboardFindResultCallResult;
    private CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardScoresDownloadedCallResult;
#endif

    private void Start()
    {
        #if !UNITY_ANDROID && !UNITY_IPHONE
        OnLeaderboardFindResultCallResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
        OnLeaderboardScoresDownloadedCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
        FindLeaderboard("biolab_wars_arcade");
        #endif
        if (Music.instance)
        {
            if (!Music.instance.IsPlaying() || Music.instance.audioClipType != musicToPlay)
            {
                Music.instance.Play(musicToPlay);
            }
        }
    }

    private void Update()
    {
        if (Globals.fading == false)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Back))
            {
                Back();
            }
        }
    }

    #if !UNITY_ANDROID && !UNITY_IPHONE
    private void FindLeaderboard(string leaderboardName)
    {
        if (SteamManager.Initialized)
        {
            SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(leaderboardName);
            OnLeaderboardFindResultCallResult.Set(hSteamAPICall);
        }
    }
    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
            DownloadLeaderboardEntries();
        }
    }

    private void DownloadLeaderboardEntries()
    {
        SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10);
        OnLeaderboardScoresDownloadedCallResult.Set(hSteamAPICall);
    }

    private void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
        for (int i = 0; i < pCallback.m_cEntryCount; i++)
        {
            LeaderboardEntry_t leaderboardEntry;
            int[] score = new int[1];
            if (SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardEntries, i, out leaderboardEntry, score, score.Length))
            {
                string userName = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
                leaderboardEntries[i].position = leaderboardEntry.m_nGlobalRank;
                leaderboardEntries[i].charIndex = score[0];
                leaderboardEntries[i].playerName = userName;
                leaderboardEntries[i].playerScore = leaderboardEntry.m_nScore;
                leaderboardEntries[i].UpdateEntryData();
            }
        }
    }
    #endif

    public void Back()
    {
        LoadScene(Globals.SceneName.Scene_0002_TitleScreen.ToString());
    }

    private void LoadScene(string sceneName)
    {
        if (UserInterface.instance)
        {
            UserInterface.instance.FadeOut(sceneName);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
