/*
 * Runs one level scene: it spawns the chosen player character, shows the stage and level banner,
 * counts down the level timer, handles pause with audio and HUD, and moves to the next or a
 * restarted scene through a UI fade. Static fields hold score, per-stage bonuses and restart
 * snapshots apart from any one controller instance. LoadNextLevel unlocks the next stage after the
 * listed stage-ending scenes, saves, adds the remaining time, health, ammo and grenades to the
 * bonus totals through StoreBonusValues, then fades to sceneToLoad. SaveRestartData and
 * LoadRestartData copy player state to and from restart fields so a level can be replayed from its
 * starting values.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Points at the controller whose Awake ran last, so other code can reach the current level's
    /// controller.
    /// </summary>
    public static GameController instance;
	public static bool levelCompleted;
    public static int score;
    /// <summary>
    /// Score snapshot written by SaveRestartData and copied back into score by LoadRestartData.
    /// </summary>
    public static int scoreRestart;
	/// <summary>
	/// These bonus totals grow with each StoreBonusValues call and only return to zero through
	/// ResetStageBonus.
	/// </summary>
	public static int timeBonus;
	public static int healthBonus;
	public static int ammoBonus;
	public static int grenadeBonus;
	public static int bossBonus;

	public static bool playHoleGame;
	public static bool playHoleGameWithoutDying;
	public static bool killAllEnemiesEveryStage;

	[Header("Scene Settings")]
	public Globals.SceneName currentScene;
	public Globals.SceneName sceneToLoad;
	public bool fadeOutMusic;

	[Header("Timer Settings")]
	public float levelTime = 120.0f;
	/// <summary>
	/// Static countdown, set to levelTime in Start or by SetLevelTimeLeft and lowered each
	/// unpaused, non-fading frame in Update.
	/// </summary>
	public static float levelTimeLeft;

	[Header("Pause Menu Settings")]
	public MenuPause menuPausePrefab;
	/// <summary>
	/// Created as a child of this object on pause and destroyed on unpause.
	/// </summary>
	public MenuPause menuPauseInstance;
	
	[Header("Music Settings")]
	public Music.AudioClipType musicToPlay;

	[Header("Player Spawn Settings")]
	public bool spawnPlayer = false;
	public Player playerChar01Prefab;
	public Player playerChar02Prefab;
	public Player playerChar03Prefab;
	public Vector2 playerSpawnPosition;
	
	[Header("Mission Summary Settings")]
	public MissionSummary missionSummaryPrefab;
	private MissionSummary missionSummaryInstance;
	
	[Header("Game Over Settings")]
	public GameObject gameOverPrefab;
	
	/// <summary>
	/// Makes LoadNextLevel run once per controller, even if it is called directly and also through
	/// LoadNextLevelDelayed; nothing here clears it.
	/// </summary>
	private bool loadingNextLevel;
	
	/// <summary>
	/// Points per unit of what is left at level end, e.g. 12.5 seconds left gives (int)(12.5 * 100)
	/// = 1250 time bonus.
	/// </summary>
	private static int timeBonusValue = 100;
	private static int healthBonusValue = 250;
	private static int ammoBonusValue = 100;
	private static int grenadeBonusValue = 500;

	private void Awake()
    {
		// Set in Awake so other objects can find the controller in their Start methods.
		instance = this;

		// Instantiate Player at playerSpawnPosition with default rotation (no rotation)
		if (spawnPlayer)
		{
			// Only the values 1, 2 and 3 spawn a player; any other value, or an unassigned prefab,
			// spawns nothing.
			if (Globals.selectedChar == 1)
			{
				if (playerChar01Prefab)
				{
					// create the player!
					Instantiate(playerChar01Prefab, playerSpawnPosition, Quaternion.identity);
				}
			}
			else
			if (Globals.selectedChar == 2)
			{
				if (playerChar02Prefab)
				{
					// create the player!
					Instantiate(playerChar02Prefab, playerSpawnPosition, Quaternion.identity);
				}
			}
			else
			if (Globals.selectedChar == 3)
			{
				if (playerChar03Prefab)
				{
					// create the player!
					Instantiate(playerChar03Prefab, playerSpawnPosition, Quaternion.identity);
				}
			}
		}
    }

	private void Start()
    {
		// Enum.Parse throws if the active scene's name is not a member of SceneName, so every
		// scene using this controller needs a matching enum name.
		currentScene = (Globals.SceneName)Enum.Parse(typeof(Globals.SceneName), SceneManager.GetActiveScene().name);
		levelCompleted = false;

		if (PersistentData.isDataInitialized == false)
		{
			PersistentData.InitializeData();
			Persistence.Load("GameController.Start()");
		}

		// Level_02 is skipped because its music is chosen below according to its sub-level.
		if (currentScene != Globals.SceneName.Level_02)
		{
			if (Music.instance != null)
			{
				// Restarts only when the music is stopped or is a different clip, so the same
				// track carried from the last scene plays on without starting over.
				if (!Music.instance.IsPlaying() || Music.instance.audioClipType != musicToPlay)
				{
					Music.instance.Play(musicToPlay, true);
				}
			}
		}

		levelTimeLeft = levelTime;

		if (UserInterface.instance != null)
		{
			// For example "Level_03_02" splits into "Level", "03" and "02", giving a "Stage 03"
			// and "Level 02" banner. "Level_02" has only two parts, which is why it is matched
			// before the index 2 check.
			string[] currentSceneStringArray = currentScene.ToString().Split('_'); // [0] - Level / [1] - Stage Number / [2] - Level Number
			if (currentScene == Globals.SceneName.Scene_0003_HowToPlay)
			{
				UserInterface.instance.ShowStageLevelIndicator("Tutorial", StringLocalization.GetLocalizedString("[HOW_TO_PLAY]"));
			}
			else
			if (currentScene == Globals.SceneName.Level_02)
			{
				// Sub-level 4 is the boss fight; Mathf.Max shows a sub-level of 0 as "01".
				if (Level02.currentLevel == 4)
				{
					UserInterface.instance.ShowStageLevelIndicator("Boss", "Fight!");
					if (Music.instance != null)
						Music.instance.Play(Music.AudioClipType.BossFight, true);
				}
				else
				{
					UserInterface.instance.ShowStageLevelIndicator(StringLocalization.GetLocalizedString("[STAGE]") + " 02", "Level " + Mathf.Max(1, Level02.currentLevel).ToString("00"));
					if (Music.instance != null)
						Music.instance.Play(Music.AudioClipType.Stage02, true);
				}
			}
			else
			if (currentScene == Globals.SceneName.Level_07_03)
			{
				UserInterface.instance.ShowStageLevelIndicator("Mini Boss", "Fight!");
			}
			else
			if (currentSceneStringArray[2] == "04") // it's a Boss scene!
			{
				UserInterface.instance.ShowStageLevelIndicator("Boss", "Fight!");
			}
			else
			{
				UserInterface.instance.ShowStageLevelIndicator(StringLocalization.GetLocalizedString("[STAGE]") + " " + currentSceneStringArray[1], StringLocalization.GetLocalizedString("[LEVEL]") + " " + currentSceneStringArray[2]);
			}
		}
    }

    private void Update()
    {
		// Pause input is ignored while a fade runs or after the level is completed.
		if (!Globals.fading && !levelCompleted)
		{
			PauseUnpause();
		}
		
		if (Globals.fading)
		{
			if (HudController.instance != null)
			{
				// we need to stop counting down time when the level is fading (wait/pause the timer)
				HudController.instance.SetTimeLeft(levelTimeLeft);
			}
		}
		else
		{
			// The countdown stops once it reaches zero, but the last subtraction can leave it
			// slightly negative.
			if (levelTimeLeft > 0.0f && !levelCompleted)
				levelTimeLeft -= Time.deltaTime;
		
			if (HudController.instance != null)
			{
				// Only the displayed value gets the extra second; while fading, the value above is
				// shown without it.
				HudController.instance.SetTimeLeft(levelTimeLeft + 1.0f);
			}
		}
    }

	private void PauseAllAudioSources()
	{
		// Collects every active AudioSource in the loaded scenes, so music and effects are paused
		// together.
		AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();
		foreach (AudioSource audioS in allAudioSources)
		{
			if (audioS != null && audioS.isPlaying)
				audioS.Pause();
		}
	}
	
	private void UnPauseAllAudioSources()
	{
		AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();
		foreach (AudioSource audioS in allAudioSources)
		{
			// A time of zero marks a source that was never started or was stopped, so only sources
			// paused partway through a clip resume.
			if (audioS != null && !audioS.isPlaying && audioS.time != 0.0f)
				audioS.UnPause();
        }
    }

	public void PauseUnpause()
    {
		// While the Steam overlay is open, pause input is ignored completely.
		if (SteamOverlay.overlayActive)
			return;
		
		// Escape and Start toggle pause; Back only counts while the game is already paused, so it
		// can only unpause.
		if (Input.GetKeyDown(KeyCode.Escape) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Start) || (Time.timeScale == 0.0f && InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Back)))
		{
			// With no living player, neither pausing nor unpausing happens.
			if (Player.instance && Player.instance.isAlive)
			{
				// The current timeScale decides the direction: above zero pauses, zero unpauses.
				if (Time.timeScale > 0.0f) // Pause
				{
					Time.timeScale = 0.0f;
					PauseAllAudioSources();

					if (Sound.instance != null)
					{
						Sound.instance.Play(Sound.AudioClipType.Pause);
					}

					if (HudController.instance != null)
					{
						HudController.instance.SetVisible(false);
					}
					
					// The menu is made only if none exists, so a second pause never stacks menus.
					if (!menuPauseInstance)
                    {
						menuPauseInstance = Instantiate(menuPausePrefab, transform);
						menuPauseInstance.transform.position = Vector3.zero;
                    }
				}
				else // UnPause
				{
					Time.timeScale = 1.0f;
					UnPauseAllAudioSources();

					if (Sound.instance != null)
					{
						Sound.instance.Play(Sound.AudioClipType.UnPause);
					}

					if (HudController.instance != null)
					{
						HudController.instance.SetVisible(true);
                    }

					if (menuPauseInstance)
					{
						Destroy(menuPauseInstance.gameObject);
					}
				}
			}
		}
    }

	public void LoadNextLevel()
	{
		if (!loadingNextLevel)
		{
			loadingNextLevel = true;

			// if there's still enemies left, the killAllEnemiesEveryStage cheat is disabled
			if (Enemy.enemyCount > 0)
				killAllEnemiesEveryStage = false;

			// unlock next level
			string currentSceneName = SceneManager.GetActiveScene().name;
			// Finishing the last scene of a stage (Level_02 holds its sub-levels in one scene)
			// unlocks the following stage number and saves at once.
			if (currentSceneName == Globals.SceneName.Level_01_04.ToString())
			{
				LevelUtils.UnlockLevel(2);
				Persistence.Save("GameController.LoadNextLevel()");
			}
			else
			if (currentSceneName == Globals.SceneName.Level_02.ToString())
			{
				LevelUtils.UnlockLevel(3);				
				Persistence.Save("GameController.LoadNextLevel()");
			}
			else
			if (currentSceneName == Globals.SceneName.Level_03_04.ToString())
			{
				LevelUtils.UnlockLevel(4);				
				Persistence.Save("GameController.LoadNextLevel()");
			}
			else
			if (currentSceneName == Globals.SceneName.Level_04_04.ToString())
			{
				LevelUtils.UnlockLevel(5);				
				Persistence.Save("GameController.LoadNextLevel()");
			}
			else
			if (currentSceneName == Globals.SceneName.Level_05_04.ToString())
			{
				LevelUtils.UnlockLevel(6);				
				Persistence.Save("GameController.LoadNextLevel()");
			}
			else
			if (currentSceneName == Globals.SceneName.Level_06_04.ToString())
			{
				LevelUtils.UnlockLevel(7);				
				Persistence.Save("GameController.LoadNextLevel()");
			}
			
			// Bonuses are taken from the player's remaining resources before the fade to the next
			// scene starts.
			StoreBonusValues();
			LoadScene(sceneToLoad);
		}
    }

	public void LoadNextLevelDelayed(float delayTime)
    {
		// Invoke finds the method by name, so renaming LoadNextLevel breaks this call silently.
		Invoke("LoadNextLevel", delayTime);
    }

	public static void StoreBonusValues()
    {
		// store points for each type of bonus, for not loosing power ups and values!
		// The countdown's last frame takes the time below zero; a negative bonus would never
		// count down in the mission summary.
		timeBonus += (int)(Math.Max(0.0f, levelTimeLeft) * timeBonusValue);

		// Example: player health 3 and companion health 2 give (3 * 250) + (2 * 250) = 1250.
		healthBonus += ((Player.healthCount * healthBonusValue) + (Companion.healthCount * healthBonusValue));
		
		ammoBonus += (Player.bulletAmount * ammoBonusValue);

		grenadeBonus += (Player.grenadeAmount * grenadeBonusValue);
	}

	public void SetLevelTimeLeft(float timeValue)
    {
		// Setting levelTime too means a later Start, which copies levelTime into levelTimeLeft,
		// keeps the new value.
		levelTime = timeValue;
		levelTimeLeft = timeValue;
    }

	// this method loads the next scene if user looses a life OR reloads the current scene
	private void LoadScene()
    {
		// With no lives left it fades to the title screen and fades the music; otherwise it
		// reloads the current scene with music playing on. It also sets fadeOutMusic, which the
		// other overload reads.
		string sceneToLoad = (Player.lifeCount < 1 ? Globals.SceneName.Scene_0002_TitleScreen.ToString() : SceneManager.GetActiveScene().name);
        fadeOutMusic = (Player.lifeCount < 1);
		
		if (Music.instance != null && fadeOutMusic)
			Music.instance.FadeOut(0.5f);

		if (UserInterface.instance != null)
		{
			// use fadeout on UserInterface to give the impression that 2 fade operations are done at the "same time"
			UserInterface.instance.FadeOut(sceneToLoad, true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(sceneToLoad);
		}
    }

	// this method loads sceneName after fadeout
	private void LoadScene(Globals.SceneName sceneName)
	{
		// fadeOutMusic comes from the Inspector or from the last parameterless LoadScene call.
		if (Music.instance != null && fadeOutMusic)
			Music.instance.FadeOut(0.5f);

		if (UserInterface.instance != null)
		{
			// use fadeout on UserInterface to give the impression that 2 fade operations are done at the "same time"
			UserInterface.instance.FadeOut(sceneName.ToString(), true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(sceneName.ToString());
		}
	}

	public void EnableCameraFollow()
	{
		if (CameraFollow.instance)
		{
			CameraFollow.instance.isActive = true;
		}
	}

	public static void ResetStageBonus()
    {
		timeBonus = 0;
		healthBonus = 0;
		ammoBonus = 0;
		grenadeBonus = 0;
		bossBonus = 0;
	}

	public void ShowMissionSummary(float timeToLoad = 2.0f)
    {
		// Invoke by name after timeToLoad seconds, two by default.
		Invoke("InstantiateMissionSummary", timeToLoad);
    }

	private void InstantiateMissionSummary()
    {
		if (missionSummaryPrefab)
		{
			Transform cameraMain = Camera.main.transform;
			MissionSummary mSummary = Instantiate(missionSummaryPrefab, cameraMain);
			// Parenting to the main camera with a local z of 10 keeps the summary ten units in
			// front of the camera, wherever it has scrolled.
			mSummary.transform.localPosition = new Vector3(0, 0, 10);
		}
	}

	public void InstantiateGameOver()
	{
		if (gameOverPrefab)
		{
			Transform cameraMain = Camera.main.transform;
			GameObject goGameOver = Instantiate(gameOverPrefab, cameraMain);
			goGameOver.transform.localPosition = new Vector3(0, 0, 10);
		}
	}

	private void OnDestroy()
    {
		// Clears the scene field so a destroyed controller no longer names a scene.
		currentScene = Globals.SceneName.None;
    }

	public static void SaveRestartData()
    {
        // Snapshot of score, player, companion and Level02 state for LoadRestartData to restore
        // later.
        scoreRestart = GameController.score;

        Player.healthCountRestart = Player.healthCount;
		Player.lifeCountRestart = Player.lifeCount;
		Player.bulletTypeRestart = Player.bulletType;
		Player.bulletAmountRestart = Player.bulletAmount;
		Player.grenadeAmountRestart = Player.grenadeAmount;
		Player.companionActiveRestart = Player.companionActive;
		Player.companionTypeRestart = Player.companionType;

		Companion.healthCountRestart = Companion.healthCount;

		Level02.currentLevelRestart = Level02.currentLevel;
    }
	
    public static void LoadRestartData()
    {
        // Reverse of SaveRestartData; before any save it restores whatever the restart fields
        // hold, which are the type defaults unless set elsewhere.
        GameController.score = scoreRestart;
        Player.healthCount = Player.healthCountRestart;
        Player.lifeCount = Player.lifeCountRestart;
        Player.bulletType = Player.bulletTypeRestart;
        Player.bulletAmount = Player.bulletAmountRestart;
        Player.grenadeAmount = Player.grenadeAmountRestart;
        Player.companionActive = Player.companionActiveRestart;
        Player.companionType = Player.companionTypeRestart;
        Companion.healthCount = Companion.healthCountRestart;
        Level02.currentLevel = Level02.currentLevelRestart;
    }
}
