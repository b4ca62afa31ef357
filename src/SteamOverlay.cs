using UnityEngine;

#if !UNITY_ANDROID && !UNITY_IPHONE
using Steamworks;
#endif

/// <summary>
/// Tracks whether the Steam overlay is open, so menus, fades and timers can wait while it is.
/// </summary>
public class SteamOverlay : MonoBehaviour
{
    public static bool overlayActive;
#if !UNITY_ANDROID && !UNITY_IPHONE
    private Callback<GameOverlayActivated_t> m_GameOverlayActivated;
#endif

    private void Start()
    {
        #if !UNITY_ANDROID && !UNITY_IPHONE
        if (SteamManager.Initialized)
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
        #endif
    }

    #if !UNITY_ANDROID && !UNITY_IPHONE
    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        overlayActive = pCallback.m_bActive != 0;
    }
    #endif
}
