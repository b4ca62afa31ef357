/*
 * Runs a stage of three scripted levels and then a boss. Each frame it counts down the spawn
 * timers of the current level's entries and instantiates each entry's prefab at a screen corner
 * once its timer runs out. Entries come from the inspector lists or, when loadObjectsFromFile is
 * set, from text resources parsed in Awake. After the last entry of a level spawns, changeLevel is
 * raised; once no enemies remain and a short delay passes, the static currentLevel is incremented
 * and the HUD, level timer and restart data are updated. On level 4 the boss prefab is
 * instantiated after a delay and this controller destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One scripted spawn: the prefab, the corner it appears at, an extra offset, and a countdown
/// measured from the start of its level.
/// </summary>
[System.Serializable]
public class SpawnObjectSettings
{
	/// <summary>
	/// Set once the entry has spawned, so it is never spawned again and AllObjectsSpawned can tell
	/// when the level is done.
	/// </summary>
	[HideInInspector]
	public bool objectSpawned;
	public float timeToSpawn;
	public GameObject objectToSpawn;
	public enum SpawnPosition
	{
		TopLeft,
		BottomLeft,
		TopRight,
		BottomRight
	}
	
	public SpawnPosition spawnPosition;
	public Vector2 spawnPositionOffset;
}

public class Level02 : MonoBehaviour
{
	// Static Variables
	public static int currentLevel = 1;
	public static int currentLevelRestart;
	
	public float timeBeforeChangeLevel = 2.0f;			// the time before a level change is done after the last one has been destroyed
	public List<SpawnObjectSettings> spawnObjectSettingsLevel1 = new List<SpawnObjectSettings>();
	public List<SpawnObjectSettings> spawnObjectSettingsLevel2 = new List<SpawnObjectSettings>();
	public List<SpawnObjectSettings> spawnObjectSettingsLevel3 = new List<SpawnObjectSettings>();
	public bool changeLevel;
	public float timeLeftBeforeChangeLevel;
	
	private float timeToInstantiateBoss = 2.0f;			// the time to wait before instantiating the boss on level 04
	
	[Header("Levels")]
	public bool loadObjectsFromFile;
	
	// Prefabs
	[Header("Item Prefabs")]
	public Collectable itemWeapon2;
	public Collectable itemWeapon3;
	public Collectable itemWeapon4;
	public Collectable itemAmmo;
	public Collectable itemGrenade;
	public Collectable itemHealth;
	public Collectable itemLife;
	
	[Header("Enemy & Boss Prefabs")]
	public EnemyBike01 enemyBike01Prefab;
	public EnemyJeep01 enemyJeep01Prefab;
	public EnemyFlyer01Arrive enemyFlyer01ArrivePrefab;
	
	public Boss02 boss02Prefab;
	
	// Spawn positions
	Vector2 spawnPositionTL = new Vector2(-20.0f, 4.0f);
	/// <summary>
	/// The corners sit at x = ±20 and y = 4 or -7; GetSpawnPosition maps each SpawnPosition value
	/// to one of them.
	/// </summary>
	Vector2 spawnPositionTR = new Vector2(20.0f, 4.0f);
	Vector2 spawnPositionBL = new Vector2(-20.0f, -7.0f);
	Vector2 spawnPositionBR = new Vector2(20.0f, -7.0f);
	
	private float timeForNextEnemyCountCheck;				// the time until the enemy count check is done again
	private float timeBetweenEnemyCountChecks = 1.0f;		// the time between enemy count checks
	
	void Awake()
	{
		if (loadObjectsFromFile)
		{
			// Each call clears and refills one list; doing this in Awake makes the lists ready
			// before the first Update spawns from them.
			LoadLevel(1);
			LoadLevel(2);
			LoadLevel(3);
		}
	}

    void Start()
    {
		// start iwth level 01 if no level is set (editor)
		if (currentLevel == 0)
			currentLevel = 1;
    }
	
	void Update()
	{
		// Only the current level's list is advanced; the lists of later levels keep their timers
		// untouched until their level begins.
		if (currentLevel == 1)
		{
			SpawnObjects(spawnObjectSettingsLevel1);
		}
		else if (currentLevel == 2)
		{
			SpawnObjects(spawnObjectSettingsLevel2);
		}
		else if (currentLevel == 3)
		{
			SpawnObjects(spawnObjectSettingsLevel3);
		}
		else if (currentLevel == 4)
		{
			// Instantiate boss 04
			if (timeToInstantiateBoss > 0)
			{
				// The boss delay only counts down once level 4 has been reached.
				timeToInstantiateBoss -= Time.deltaTime;
			}
			else if (boss02Prefab)
			{
				Instantiate(boss02Prefab);
				// Destroying this controller stops Update, so the boss is instantiated just once.
				Destroy(gameObject);
			}
		}
		
		if (changeLevel)
		{
			// enemyCount is only refreshed in the else branch below, so the level does not advance
			// until a periodic count finds no Enemy or EnemyFlyer01Arrive objects left.
			if (Enemy.enemyCount == 0)
			{
				if (timeLeftBeforeChangeLevel > 0)
				{
					timeLeftBeforeChangeLevel -= Time.deltaTime;
				}
				else
				{
					// Clearing the flag first means the next level's spawns must raise it again
					// before another change can happen.
					changeLevel = false;
					
					currentLevel++;
					
					// prepare hud and levels for level 04
					if (currentLevel == 4)
					{
						// Fade out music
						if (Music.instance && !Music.instance.IsFadingOut())
						{
							Music.instance.FadeOut(0.5f);
							// The boss music starts when the 0.5 s fade ends.
							Invoke("PlayBossMusic", 0.5f);
						}
					}
					
					GameController.StoreBonusValues();
					
					GameController.instance.SetLevelTimeLeft(120);
					
					// show stage/level indicator
					if (UserInterface.instance)
					{
						// Level numbers are zero-padded, so level 3 reads "Level 03".
						if (currentLevel == 4)
							UserInterface.instance.ShowStageLevelIndicator("Boss", "Fight!");
						else
							UserInterface.instance.ShowStageLevelIndicator(StringLocalization.GetLocalizedString("[STAGE]", StringLocalization.CharacterCasing.Normal) + " 02", "Level " + Mathf.Max(1, currentLevel).ToString("00"));
					}
					
					// Saved last, so the restart data already holds the new level and the fresh
					// 120 s timer.
					GameController.SaveRestartData();
				}
			}
			else					// only perform new check on the enemy count
			{
				if (timeForNextEnemyCountCheck > 0)
				{
					timeForNextEnemyCountCheck -= Time.deltaTime;
				}
				else
				{
					// Adding the interval instead of assigning it keeps the one-second cadence: a
					// timer at -0.02 becomes 0.98.
					timeForNextEnemyCountCheck += timeBetweenEnemyCountChecks;
					
					Enemy.enemyCount = FindObjectsOfType<Enemy>().Length + FindObjectsOfType<EnemyFlyer01Arrive>().Length;
				}
			}
		}
	}
	
	void PlayBossMusic()
	{
		if (Music.instance)
			Music.instance.Play(Music.AudioClipType.BossFight, true);
	}
	
	void SpawnObjects(List<SpawnObjectSettings> spawnObjectSettings)
	{
		foreach (SpawnObjectSettings spawnObjectSetting in spawnObjectSettings)
		{
			// check if the object has to be spawned
			if (!spawnObjectSetting.objectSpawned)
			{
				// wait
				if (spawnObjectSetting.timeToSpawn > 0)
				{
					// Every pending entry counts down at the same time, so timeToSpawn is measured
					// from the level's start and not from the previous spawn; entries at 2 and 3
					// spawn one second apart.
					spawnObjectSetting.timeToSpawn -= Time.deltaTime;
				}
				// spawn
				else
				{
					// Marked before the completion check below, so the entry being spawned counts
					// as done.
					spawnObjectSetting.objectSpawned = true;
					
					GameObject spawnedObject = Instantiate(spawnObjectSetting.objectToSpawn, GetSpawnPosition(spawnObjectSetting.spawnPosition) + spawnObjectSetting.spawnPositionOffset, Quaternion.identity);
					// A flyer's soldier comes from its own row's corner, set on the copy, not on the
					// shared prefab.
					EnemyFlyer01Arrive enemyFlyer01Arrive = spawnedObject.GetComponent<EnemyFlyer01Arrive>();
					if (enemyFlyer01Arrive)
						enemyFlyer01Arrive.enemyFlyer01SpawnPosition = GetSpawnPosition(spawnObjectSetting.spawnPosition);
					
					// check if it was the last level object of the current level
					if (AllObjectsSpawned(spawnObjectSettings) && currentLevel < 4)
					{
						// Level 4 has no spawn list, so only levels 1 to 3 schedule a change.
						changeLevel = true;
						timeLeftBeforeChangeLevel = timeBeforeChangeLevel;
					}
				}
			}
		}
	}
	
	Vector2 GetSpawnPosition(SpawnObjectSettings.SpawnPosition spawnPosition)
	{
		switch (spawnPosition)
		{
			case SpawnObjectSettings.SpawnPosition.TopLeft:
				return spawnPositionTL;
				
			case SpawnObjectSettings.SpawnPosition.TopRight:
				return spawnPositionTR;
				
			case SpawnObjectSettings.SpawnPosition.BottomLeft:
				return spawnPositionBL;
				
			case SpawnObjectSettings.SpawnPosition.BottomRight:
				return spawnPositionBR;
		}
		
		// Reached only for a value outside the four corners.
		return Vector2.zero;
	}
	
	Vector2 GetItemSpawnPositionOffset(SpawnObjectSettings.SpawnPosition spawnPosition)
	{
		switch (spawnPosition)
		{
			case SpawnObjectSettings.SpawnPosition.TopRight:
				// Items in the right corners move toward the middle: TopRight lands at (20, -1.5)
				// and BottomRight at (20, -5.5). The left corners keep their positions.
				return Vector2.down * 5.5f;
				
			case SpawnObjectSettings.SpawnPosition.BottomRight:
				return Vector2.up * 1.5f;
		}
		
		return Vector2.zero;
	}
	
	bool AllObjectsSpawned(List<SpawnObjectSettings> pSpawnObjectSettings)
	{
		foreach (SpawnObjectSettings spawnObjectSetting in pSpawnObjectSettings)
		{
			if (!spawnObjectSetting.objectSpawned)
				return false;
		}
		
		return true;
	}
	
	void LoadLevel(int levelIndex)
	{
		// clear spawn objects settings
		if (levelIndex == 1)
			spawnObjectSettingsLevel1.Clear();
		else if (levelIndex == 2)
			spawnObjectSettingsLevel2.Clear();
		else if (levelIndex == 3)
			spawnObjectSettingsLevel3.Clear();
		
		// load level
		TextAsset level = Resources.Load("Level_02_0" + levelIndex) as TextAsset;
		// Splitting on both '\n' and '\r' with empty entries removed accepts either line ending
		// and skips blank lines.
		string[] splittedLevel = level.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (splittedLevel != null)
		{
			for (int i = 0; i < splittedLevel.Length; i++)
			{
				// A row looks like "3.5;ammo;TopRight": the spawn time, the object kind, and a
				// corner that must match a SpawnPosition member name.
				string[] splittedLevelRow = splittedLevel[i].Split(new char[] { ';' });                                     // the row columns with ";" as divider
				
				// spawn object
				float timeToSpawn = float.Parse(splittedLevelRow[0]);
				
				bool isItem = false;
				// A kind not listed in the switch leaves this null.
				GameObject objectPrefab = null;
				
				switch (splittedLevelRow[1])
				{
					case "weapon2":
						objectPrefab = itemWeapon2.gameObject;
						isItem = true;
						break;
						
					case "weapon3":
						objectPrefab = itemWeapon3.gameObject;
						isItem = true;
						break;
						
					case "weapon4":
						objectPrefab = itemWeapon4.gameObject;
						isItem = true;
						break;
						
					case "ammo":
						objectPrefab = itemAmmo.gameObject;
						isItem = true;
						break;
						
					case "grenade":
						objectPrefab = itemGrenade.gameObject;
						isItem = true;
						break;
						
					case "health":
						objectPrefab = itemHealth.gameObject;
						isItem = true;
						break;
						
					case "life":
						objectPrefab = itemLife.gameObject;
						isItem = true;
						break;
						
					case "bike":
						objectPrefab = enemyBike01Prefab.gameObject;
						break;
						
					case "jeep":
						objectPrefab = enemyJeep01Prefab.gameObject;
						break;
						
					case "flyer":
						// The row's corner is given to each copy when it spawns.
						objectPrefab = enemyFlyer01ArrivePrefab.gameObject;
						break;
				}
				
				Vector2 spawnPositionOffset = Vector2.zero;
				// Only items get a corner offset; enemies spawn exactly at the corner.
				if (isItem)
					spawnPositionOffset = GetItemSpawnPositionOffset((SpawnObjectSettings.SpawnPosition)System.Enum.Parse(typeof(SpawnObjectSettings.SpawnPosition), splittedLevelRow[2]));
				
				SpawnObjectSettings spawnObjectSettings = new SpawnObjectSettings
				{
					timeToSpawn = timeToSpawn,
					objectToSpawn = objectPrefab,
					spawnPosition = (SpawnObjectSettings.SpawnPosition)System.Enum.Parse(typeof(SpawnObjectSettings.SpawnPosition), splittedLevelRow[2]),
					spawnPositionOffset = spawnPositionOffset
				};
				
				if (levelIndex == 1)
					spawnObjectSettingsLevel1.Add(spawnObjectSettings);
				else if (levelIndex == 2)
					spawnObjectSettingsLevel2.Add(spawnObjectSettings);
				else if (levelIndex == 3)
					spawnObjectSettingsLevel3.Add(spawnObjectSettings);
			}
		}
	}
}
