/*
 * Stores the chosen character index in Globals.selectedChar and moves on to stage select. Escape
 * or joystick Back returns to the title screen instead.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSelectPlayer : MonoBehaviour
{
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

	public void SelectPlayer (string playerIndex)
	{
		// playerIndex must be a plain integer such as "2", or int.Parse throws.
		Globals.selectedChar = int.Parse(playerIndex, CultureInfo.InvariantCulture);

		string nextSceneName = Globals.SceneName.Scene_0009_StageSelectScreen.ToString();

		if (UserInterface.instance)
		{
			UserInterface.instance.FadeOut(nextSceneName, true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(nextSceneName);
		}
	}

	public void Back ()
	{
		string previousSceneName =  Globals.SceneName.Scene_0002_TitleScreen.ToString();

		if (UserInterface.instance)
		{
			UserInterface.instance.FadeOut(previousSceneName, true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(previousSceneName);
		}
	}
}
