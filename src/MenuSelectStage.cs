/*
 * Runs the stage select screen. It shows whether a stage is locked and starts an unlocked stage
 * after resetting per-run static state. Escape or joystick Back returns to character select.
 * Starting a stage also sets static GameController flags according to which stage was picked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSelectStage : MonoBehaviour
{
	public TextMesh textLevelStatus;
	public TextMesh[] textLevelStatusShadow;

	void Start()
	{
		// Fills the status label for stage 1 when the screen opens.
		GetLevelStatus("1");
	}

	void Update()
	{
		if (!Globals.fading)
		{
			if (Input.GetKeyDown(KeyCode.Escape) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Back))
			{
				Back();
			}
		}
	}

	public void SelectStage(string levelIndex)
	{
		// A locked stage only shows a two-second notice. Nothing is reset and no scene loads.
		if (LevelUtils.IsLevelLocked(int.Parse(levelIndex)))
		{
			if (UserInterface.instance)
			{
				UserInterface.instance.ShowNotification(StringLocalization.GetLocalizedString("[STAGE_LOCKED]", StringLocalization.CharacterCasing.Normal), 2.0f);
			}

			return;
		}

		if (StageSelect.instance)
		{
			StageSelect.instance.heliState = StageSelect.HeliState.Depart;
		}

		GameController.ResetStageBonus();
		Player.ResetPlayerStaticData(true);
		
		Globals.SceneName nextSceneName = Globals.SceneName.None;

		// Stage numbers 1 to 7 each pick their starting scene.
		switch (int.Parse(levelIndex))
		{
			case 1: nextSceneName = Globals.SceneName.Level_01_01; break;
			case 2: nextSceneName = Globals.SceneName.Level_02; break;
			case 3: nextSceneName = Globals.SceneName.Level_03_01; break;
			case 4: nextSceneName = Globals.SceneName.Level_04_01; break;
			case 5: nextSceneName = Globals.SceneName.Level_05_01; break;
			case 6: nextSceneName = Globals.SceneName.Level_06_01; break;
			case 7: nextSceneName = Globals.SceneName.Level_07_01; break;
		}

		Level02.currentLevel = 0;

		// Special scripted Hole Game
		if (int.Parse(levelIndex) == 1)
		{
			GameController.playHoleGame = true;
			GameController.playHoleGameWithoutDying = true;
			GameController.killAllEnemiesEveryStage = true;
		}
		else
		{
			GameController.playHoleGame = false;
			GameController.playHoleGameWithoutDying = false;
			GameController.killAllEnemiesEveryStage = false;
		}

		if (UserInterface.instance)
		{
			// Music fades only on the UserInterface path. A direct load skips the music fade.
			if (Music.instance)
			{
				Music.instance.FadeOut(0.5f);
			}

			UserInterface.instance.FadeOut(nextSceneName.ToString(), true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(nextSceneName.ToString());
		}
	}

	public void Back()
	{
		string previousSceneName = Globals.SceneName.Scene_0008_CharacterSelectScreen.ToString();
		
		if (UserInterface.instance)
		{
			UserInterface.instance.FadeOut(previousSceneName, true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(previousSceneName);
		}
	}

	public void GetLevelStatus (string levelIndex)
	{
		if (textLevelStatus)
		{
			int levelIndexInt = int.Parse(levelIndex);

			// An index above Globals.levels.Count gets an empty label without calling
			// IsLevelLocked. The text is then copied to every shadow so they match.
			if (levelIndexInt > Globals.levels.Count)
			{
				textLevelStatus.text = "";
			}
			else if (LevelUtils.IsLevelLocked(levelIndexInt))
			{
				textLevelStatus.text = StringLocalization.GetLocalizedString("[STAGE_LOCKED]", StringLocalization.CharacterCasing.Normal);
			}
			else
			{
				textLevelStatus.text = "";
			}

			foreach (TextMesh textMesh in textLevelStatusShadow)
			{
				textMesh.text = textLevelStatus.text;
			}
		}
	}
}
