// Stand-in for SteamManager.cs, the MonoBehaviour script shipped in Steamworks.NET's Unity
// package (global namespace): it starts the store client when its object wakes, keeps that
// object across scene loads, runs the client's callbacks every frame and shuts the client down
// when destroyed. Only one exists; a second one destroys its own object.

using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;

    private bool m_bInitialized;

    public static bool Initialized
    {
        get { return s_instance != null && s_instance.m_bInitialized; }
    }

    private void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    private void OnDestroy()
    {
        if (!ReferenceEquals(s_instance, this))
        {
            return;
        }
        s_instance = null;
        if (m_bInitialized)
        {
            m_bInitialized = false;
            SteamAPI.Shutdown();
        }
    }

    private void Update()
    {
        if (m_bInitialized)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
