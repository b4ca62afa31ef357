/*
 * Keeps a 1-based list of Steam achievements and unlocks one through the Steamworks user stats
 * API. Start fills 14 entries named achievement_01 to achievement_14. SetAchievement checks the
 * cached flag, refreshes it from Steam, and only then sets and stores the achievement.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

public class SteamAchievements : MonoBehaviour
{
    public List<Achievement> achievements = new List<Achievement>();

    public static SteamAchievements instance;

    public enum AchievementId { KnifeEnemy = 1 }

    void Awake()
    {
        // Kept across scene loads so the instance and its list stay available.
        DontDestroyOnLoad(this);
        instance = this;
    }

    /// <summary>
    /// Indices are 1-based: index 1 returns the first entry, achievement_01.
    /// </summary>
    public Achievement GetAchievement(int index)
    {
        return achievements[index - 1];
    }

    void Start()
    {
        for (int i = 0; i < 14; i++)
        {
            achievements.Add(new Achievement { apiName = "achievement_" + (i + 1).ToString("00"), achieved = false });
        }
    }

    public bool GetAchievement(string apiName, ref bool achievedAchievement)
    {
        return SteamUserStats.GetAchievement(apiName, out achievedAchievement);
    }

    public void SetAchievement(int achievementIndex)
    {
        if (SteamManager.Initialized)
        {
            if (!achievements[achievementIndex - 1].achieved)
            {
                // Refreshes the cached flag from Steam, so an achievement unlocked earlier is not
                // set again and stays marked in the list.
                GetAchievement(achievements[achievementIndex - 1].apiName, ref achievements[achievementIndex - 1].achieved);

                if (!achievements[achievementIndex - 1].achieved)
                {
                    // Stats are stored only when Steam accepts the set call.
                    if (SteamUserStats.SetAchievement(achievements[achievementIndex - 1].apiName))
                    {
                        SteamUserStats.StoreStats();
                    }
                }
            }
        }
    }
}
