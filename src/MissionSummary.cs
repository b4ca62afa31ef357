/*
 * Runs an end-of-mission results screen as a four-state machine driven by Update: fade in the
 * backdrop sprites, slide the title and bonus rows from offset start positions back to their
 * authored positions, drain each bonus counter into the score in timed ticks, then wait and load
 * the next level. Start records every row's authored local position as its target before shifting
 * it away, fills each text and its shadow copies through SetTextValue, and fades out the music.
 * CountScore writes straight to GameController's static bonus and score fields and to
 * Globals.highscore_arcade, so the drained totals outlive this object. The static fadeCompleted
 * flag goes true when the fade ends and false in Start and OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MissionSummary : MonoBehaviour {
	/// <summary>
	/// Static, so one value is shared by all instances and survives scene loads; it is true from
	/// the end of the fade until this object is destroyed.
	/// </summary>
	public static bool fadeCompleted;
	
	/// <summary>
	/// Update only ever advances these states forward, in declaration order.
	/// </summary>
	enum State {
		FadeIn,
		ShowTextMeshs,
		CountingScore,
		WaitToLoadNextLevel
	}
	
	State state = State.FadeIn;
	
	[Header ("'FadeIn' State Settings")]
	public float fadeInTime;
	/// <summary>
	/// Alpha units per second, so at 1 the fade from transparent to opaque takes one second.
	/// </summary>
	public float fadeInSpeed = 1f;
	public SpriteRenderer spriteRenderer;
	public SpriteRenderer[] spriteRenderers;
	/// <summary>
	/// newColor1 tints spriteRenderer and newColor2 tints every entry of spriteRenderers; both
	/// always carry the same alpha.
	/// </summary>
	Color newColor1 = Color.black;
	Color newColor2 = Color.yellow;
	
	[Header ("'ShowTextMeshs' State Settings")]
	public float showSpeed = 75f;
	
	[Header ("'CountingScore' State Settings")]
	public float timeBeforeCountScore;
	/// <summary>
	/// Bonus points moved per tick; scoreUpdateStep2 replaces this while any key is held.
	/// </summary>
	public int scoreUpdateStep1;
	public int scoreUpdateStep2;
	int scoreUpdateStep;
	/// <summary>
	/// Ticks per second; the interval is 1 / scoreUpdateFrequency, and with 0 the interval becomes
	/// infinity so no tick ever fires.
	/// </summary>
	public float scoreUpdateFrequency;
	float timeBetweenScoreUpdates;
	float timeForNextScoreUpdate;
	
	[Header ("'WaitToLoadNextLevel' State Settings")]
	public float timeToLoadNextLevel;
	
	[Header ("Text Title")]
	public TextMesh textTitle;
	public TextMesh[] textTitleShadow;
	/// <summary>
	/// Authored local position of each row, captured in Start and used as the slide-in destination.
	/// </summary>
	Vector3 textTitleTargetPosition;

	[Header ("Time Bonus")]
	public Transform timeBonusTransform;
	public TextMesh textTimeBonusValue;
	public TextMesh[] textTimeBonusValueShadow;
	Vector3 textTimeTargetPosition;

	[Header ("Health Bonus")]
	public Transform healthBonusTransform;
	public TextMesh textHealthBonusValue;
	public TextMesh[] textHealthBonusValueShadow;
	Vector3 textHealthTargetPosition;

	[Header ("Ammo Bonus")]
	public Transform ammoBonusTransform;
	public TextMesh textAmmoBonusValue;
	public TextMesh[] textAmmoBonusValueShadow;
	Vector3 textAmmoTargetPosition;

	[Header ("Grenade Bonus")]
	public Transform grenadeBonusTransform;
	public TextMesh textGrenadeBonusValue;
	public TextMesh[] textGrenadeBonusValueShadow;
	Vector3 textGrenadeTargetPosition;

	[Header ("Boss Bonus")]
	public Transform bossBonusTransform;
	public TextMesh textBossBonusValue;
	public TextMesh[] textBossBonusValueShadow;
	Vector3 textBossTargetPosition;

	[Header ("Score")]
	public Transform scoreTransform;
	public TextMesh textScoreValue;
	public TextMesh[] textScoreValueShadow;
	Vector3 textScoreTargetPosition;

	[Header ("Highscore")]
	public Transform highscoreTransform;
	public TextMesh textHighscoreValue;
	public TextMesh[] textHighscoreValueShadow;
	Vector3 textHighscoreTargetPosition;

	[Header ("Audio Settings")]
	public AudioSource audioSourceVictorySound;

	// Use this for initialization
	void Start () {

		// Cleared here because the static flag would otherwise keep its value from a previous
		// summary screen.
		fadeCompleted = false;
		
		if (!spriteRenderer) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		
		if (spriteRenderer) {
			// Only alpha is zeroed, so the sprites keep their black and yellow tints while
			// starting invisible.
			newColor1.a = 0f;
			newColor2.a = 0f;
			spriteRenderer.color = newColor1;
			
			foreach (SpriteRenderer tempSpriteRenderer in spriteRenderers) {
				if (tempSpriteRenderer) {
					tempSpriteRenderer.color = newColor2;
				}
			}
		}

		// Each target must be read before the offset is added; Update slides the row back to it.
		// The title starts 10 units up, and the rows start 30, 32 ... 42 units left, so their
		// arrival is staggered by two units each.
		textTitleTargetPosition = textTitle.transform.localPosition;
		textTitle.transform.localPosition += Vector3.up * 10;
		
		textTimeTargetPosition = timeBonusTransform.localPosition;
		timeBonusTransform.localPosition += Vector3.left * 30;
		
		textHealthTargetPosition = healthBonusTransform.localPosition;
		healthBonusTransform.localPosition += Vector3.left * 32;
		
		textAmmoTargetPosition = ammoBonusTransform.localPosition;
		ammoBonusTransform.localPosition += Vector3.left * 34;
		
		textGrenadeTargetPosition = grenadeBonusTransform.localPosition;
		grenadeBonusTransform.localPosition += Vector3.left * 36;
		
		textBossTargetPosition = bossBonusTransform.localPosition;
		bossBonusTransform.localPosition += Vector3.left * 38;
		
		textScoreTargetPosition = scoreTransform.localPosition;
		scoreTransform.localPosition += Vector3.left * 40;
		
		textHighscoreTargetPosition = highscoreTransform.localPosition;
		highscoreTransform.localPosition += Vector3.left * 42;
		
		if (textTitle) {
			// The scene enum name is split on '_': "Level_03_04" gives "Level", "03", "04", and
			// "03" parses to 3 and is shown as "03"; a non-numeric second part is inserted
			// unchanged.
			string[] levelSplit = GameController.instance.currentScene.ToString ().Split ('_');
			// Wraps the placeholder in a rich-text color tag first, so the number substituted
			// below lands inside it; with fewer than two name parts the tagged placeholder stays
			// in the title and the shadows are not updated.
			textTitle.text = textTitle.text.Replace ("{X}", "<color=\"yellow\">{X}</color>");
			
			if (levelSplit.Length >= 2) {
				int convertedNumber;
				SetTextValue (textTitle, textTitleShadow, textTitle.text.Replace ("{X}", (int.TryParse (levelSplit [1], out convertedNumber)) ? convertedNumber.ToString ("00") : levelSplit [1]));
			}
		}
		
		SetTextValue (textTimeBonusValue, textTimeBonusValueShadow, GameController.timeBonus.ToString ());
		SetTextValue (textHealthBonusValue, textHealthBonusValueShadow, GameController.healthBonus.ToString ());
		SetTextValue (textAmmoBonusValue, textAmmoBonusValueShadow, GameController.ammoBonus.ToString ());
		SetTextValue (textGrenadeBonusValue, textGrenadeBonusValueShadow, GameController.grenadeBonus.ToString ());
		SetTextValue (textBossBonusValue, textBossBonusValueShadow, GameController.bossBonus.ToString ());
		SetTextValue (textScoreValue, textScoreValueShadow, GameController.score.ToString ());
		SetTextValue (textHighscoreValue, textHighscoreValueShadow, Globals.highscore_arcade.ToString ());
		
		// For example a frequency of 20 gives 0.05 s between ticks; the first tick waits one full
		// interval.
		timeBetweenScoreUpdates = 1f / scoreUpdateFrequency;
		timeForNextScoreUpdate = timeBetweenScoreUpdates;

		scoreUpdateStep = scoreUpdateStep1;
		
		if (Music.instance) {
			Music.instance.FadeOut (1);
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch (state) {
		case State.FadeIn:
			if (spriteRenderer) {
				// Exact comparison works because MoveTowards returns exactly 1 once the remaining
				// distance is within one step.
				if (spriteRenderer.color.a == 1f) {
					state = State.ShowTextMeshs;
					fadeCompleted = true;
					
					if (audioSourceVictorySound && Music.musicEnabled) {
						audioSourceVictorySound.Play ();
					}
					
				} else {
					// Both colors move together so the backdrop and the extra sprites finish
					// fading on the same frame.
					newColor1.a = Mathf.MoveTowards (newColor1.a, 1f, fadeInSpeed * Time.deltaTime);
					newColor2.a = newColor1.a;
					spriteRenderer.color = newColor1;
					
					foreach (SpriteRenderer tempSpriteRenderer in spriteRenderers) {
						if (tempSpriteRenderer) {
							tempSpriteRenderer.color = newColor2;
						}
					}
				}
			} else if (fadeInTime > 0) {
				fadeInTime -= Time.deltaTime;
			} else {
				state = State.ShowTextMeshs;
				fadeCompleted = true;
				
				if (audioSourceVictorySound && Music.musicEnabled) {
					audioSourceVictorySound.Play ();
				}
			}
			
			break;
		case State.ShowTextMeshs:
			// All rows move at the same speed, so the farther-offset rows arrive last and the
			// state only changes once every one has landed.
			textTitle.transform.localPosition = Vector3.MoveTowards (textTitle.transform.localPosition, textTitleTargetPosition, showSpeed * Time.deltaTime);
			timeBonusTransform.localPosition = Vector3.MoveTowards (timeBonusTransform.localPosition, textTimeTargetPosition, showSpeed * Time.deltaTime);
			healthBonusTransform.localPosition = Vector3.MoveTowards (healthBonusTransform.localPosition, textHealthTargetPosition, showSpeed * Time.deltaTime);
			ammoBonusTransform.localPosition = Vector3.MoveTowards (ammoBonusTransform.localPosition, textAmmoTargetPosition, showSpeed * Time.deltaTime);
			grenadeBonusTransform.localPosition = Vector3.MoveTowards (grenadeBonusTransform.localPosition, textGrenadeTargetPosition, showSpeed * Time.deltaTime);
			bossBonusTransform.localPosition = Vector3.MoveTowards (bossBonusTransform.localPosition, textBossTargetPosition, showSpeed * Time.deltaTime);
			scoreTransform.localPosition = Vector3.MoveTowards (scoreTransform.localPosition, textScoreTargetPosition, showSpeed * Time.deltaTime);
			highscoreTransform.localPosition = Vector3.MoveTowards (highscoreTransform.localPosition, textHighscoreTargetPosition, showSpeed * Time.deltaTime);
			
			// Exact equality holds because Vector3.MoveTowards returns the target itself when it
			// is within one step.
			if (textTitle.transform.localPosition == textTitleTargetPosition &&
				timeBonusTransform.localPosition == textTimeTargetPosition &&
				healthBonusTransform.localPosition == textHealthTargetPosition &&
				ammoBonusTransform.localPosition == textAmmoTargetPosition &&
				grenadeBonusTransform.localPosition == textGrenadeTargetPosition &&
				bossBonusTransform.localPosition == textBossTargetPosition &&
				scoreTransform.localPosition == textScoreTargetPosition &&
				highscoreTransform.localPosition == textHighscoreTargetPosition) {
			
				state = State.CountingScore;

				// Called once, on the frame the rows finish sliding in, before any score counting.
				SetAchievements ();
			}
			
			break;
		case State.CountingScore:
			if (timeBeforeCountScore > 0) {
				timeBeforeCountScore -= Time.deltaTime;
			} else {
				if (timeForNextScoreUpdate > 0) {
					timeForNextScoreUpdate -= Time.deltaTime;
				} else {
					// Adding the interval instead of resetting carries the overshoot forward: with
					// a 0.05 s interval and the timer at -0.01, the next tick comes after 0.04 s.
					timeForNextScoreUpdate += timeBetweenScoreUpdates;
					CountScore ();
					
					// Checked after the tick, so even when every bonus starts at zero one tick
					// still runs, updating the score texts and playing the blip.
					if (GameController.timeBonus == 0 &&
						GameController.healthBonus == 0 &&
						GameController.ammoBonus == 0 &&
						GameController.grenadeBonus == 0 &&
						GameController.bossBonus == 0) {
						
						state = State.WaitToLoadNextLevel;
					}
				}
			}
			
			break;
		case State.WaitToLoadNextLevel:
			if (timeToLoadNextLevel > 0) {
				timeToLoadNextLevel -= Time.deltaTime;
			} else {
				// Also waits for the victory sound to end, so a long clip can delay loading past
				// timeToLoadNextLevel.
				if (!audioSourceVictorySound || !audioSourceVictorySound.isPlaying) {
					
					if (SteamLeaderboards.instance) {
						SteamLeaderboards.instance.UploadScore (GameController.score);
					}
					
					if (GameController.instance) {
						GameController.instance.LoadNextLevel ();

						// Disabled only when a GameController exists; otherwise this branch
						// repeats, uploading the score again each frame.
						enabled = false;
					}
				}
			}
			break;
		}
	}
	
	void CountScore () {
		// The step is chosen fresh on every tick, so holding any key speeds counting only while it
		// is held.
		if (Input.anyKey) {
			scoreUpdateStep = scoreUpdateStep2;
		} else {
			scoreUpdateStep = scoreUpdateStep1;
		}
		
		// Each bonus drains by at most one step per tick, all five in the same tick: timeBonus 250
		// with a step of 100 goes 150, 50, 0 over three ticks, adding 250 to the score in total.
		if (GameController.timeBonus > 0) {
			if (GameController.timeBonus >= scoreUpdateStep) {
				GameController.score += scoreUpdateStep;
				GameController.timeBonus -= scoreUpdateStep;
			} else {
				GameController.score += GameController.timeBonus;
				GameController.timeBonus = 0;
			}
			
			if (textTimeBonusValue) {
				SetTextValue (textTimeBonusValue, textTimeBonusValueShadow, GameController.timeBonus.ToString ());
			}
		}
		
		if (GameController.healthBonus > 0) {
			if (GameController.healthBonus >= scoreUpdateStep) {
				GameController.score += scoreUpdateStep;
				GameController.healthBonus -= scoreUpdateStep;
			} else {
				GameController.score += GameController.healthBonus;
				GameController.healthBonus = 0;
			}
			
			if (textHealthBonusValue) {
				SetTextValue (textHealthBonusValue, textHealthBonusValueShadow, GameController.healthBonus.ToString ());
			}
		}
		
		if (GameController.ammoBonus > 0) {
			if (GameController.ammoBonus >= scoreUpdateStep) {
				GameController.score += scoreUpdateStep;
				GameController.ammoBonus -= scoreUpdateStep;
			} else {
				GameController.score += GameController.ammoBonus;
				GameController.ammoBonus = 0;
			}
			
			if (textAmmoBonusValue) {
				SetTextValue (textAmmoBonusValue, textAmmoBonusValueShadow, GameController.ammoBonus.ToString ());
			}
		}
		
		if (GameController.grenadeBonus > 0) {
			if (GameController.grenadeBonus >= scoreUpdateStep) {
				GameController.score += scoreUpdateStep;
				GameController.grenadeBonus -= scoreUpdateStep;
			} else {
				GameController.score += GameController.grenadeBonus;
				GameController.grenadeBonus = 0;
			}
			
			if (textGrenadeBonusValue) {
				SetTextValue (textGrenadeBonusValue, textGrenadeBonusValueShadow, GameController.grenadeBonus.ToString ());
			}
		}
		
		if (GameController.bossBonus > 0) {
			if (GameController.bossBonus >= scoreUpdateStep) {
				GameController.score += scoreUpdateStep;
				GameController.bossBonus -= scoreUpdateStep;
			} else {
				GameController.score += GameController.bossBonus;
				GameController.bossBonus = 0;
			}
			
			if (textBossBonusValue) {
				SetTextValue (textBossBonusValue, textBossBonusValueShadow, GameController.bossBonus.ToString ());
			}
		}
		
		if (textScoreValue) {
			SetTextValue (textScoreValue, textScoreValueShadow, GameController.score.ToString ());
		}

		if (textHighscoreValue) {
			// The stored highscore is raised whenever the running score passes it, so it grows
			// tick by tick during counting.
			int _newHighscore = Mathf.Max (GameController.score, Globals.highscore_arcade);

			Globals.highscore_arcade = _newHighscore;

			SetTextValue (textHighscoreValue, textHighscoreValueShadow, _newHighscore.ToString ());
		}
		
		// One blip per tick, not per bonus.
		if (Sound.instance) {
			Sound.instance.Play (Sound.AudioClipType.BlipSound);
		}
	}
	
	/// <summary>
	/// Copies one string to the main text and every shadow; nothing is written when the main text
	/// is missing, null shadows are skipped, and the shadow array itself must exist for the
	/// foreach.
	/// </summary>
	void SetTextValue (TextMesh textMesh, TextMesh[] textMeshShadows, string text) {
		if (textMesh) {
			textMesh.text = text;

			foreach (TextMesh tempTextMeshShadow in textMeshShadows) {
				if (tempTextMeshShadow) {
					tempTextMeshShadow.text = text;
				}
			}
		}
	}
	
	/// <summary>
	/// Matches the active scene name against SceneName enum names and unlocks a fixed achievement
	/// id for each matched level; only Level_07_04 also checks GameController's run flags and
	/// Globals.selectedChar values 1 to 3. No achievement is set when SteamAchievements.instance is
	/// absent.
	/// </summary>
	void SetAchievements () {
		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		if (sceneName == Globals.SceneName.Level_01_04.ToString ()) {
			if (SteamAchievements.instance) {
				SteamAchievements.instance.SetAchievement (8);
			}
		} else if (sceneName == Globals.SceneName.Level_02.ToString ()) {
			if (SteamAchievements.instance) {
				SteamAchievements.instance.SetAchievement (9);
			}
		} else if (sceneName == Globals.SceneName.Level_03_04.ToString ()) {
			if (SteamAchievements.instance) {
				SteamAchievements.instance.SetAchievement (10);
			}
		} else if (sceneName == Globals.SceneName.Level_04_04.ToString ()) {
			if (SteamAchievements.instance) {
				SteamAchievements.instance.SetAchievement (11);
			}
		} else if (sceneName == Globals.SceneName.Level_05_04.ToString ()) {
			if (SteamAchievements.instance) {
				SteamAchievements.instance.SetAchievement (12);
			}
		} else if (sceneName == Globals.SceneName.Level_06_04.ToString ()) {
			if (SteamAchievements.instance) {
				SteamAchievements.instance.SetAchievement (13);
			}
		} else if (sceneName == Globals.SceneName.Level_07_04.ToString ()) {
			if (SteamAchievements.instance) {
				SteamAchievements.instance.SetAchievement (14);
				
				if (GameController.playHoleGame) {
					if (Globals.selectedChar == 1) {
						SteamAchievements.instance.SetAchievement (3);
					} else if (Globals.selectedChar == 2) {
						SteamAchievements.instance.SetAchievement (4);
					} else if (Globals.selectedChar == 3) {
						SteamAchievements.instance.SetAchievement (5);
					}
				}
				
				if (GameController.playHoleGameWithoutDying) {
					SteamAchievements.instance.SetAchievement (6);
				}
				
				if (GameController.killAllEnemiesEveryStage) {
					SteamAchievements.instance.SetAchievement (7);
				}
			}
		}
	}

	void OnDestroy () {
		// Clears the shared flag so code polling it does not see a finished fade after this screen
		// is gone.
		fadeCompleted = false;
	}
}
