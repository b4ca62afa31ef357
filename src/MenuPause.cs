using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pause overlay: it attaches to the main camera and sizes its background to fit its text.
/// </summary>
public class MenuPause : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public TextMesh textTitle;
	public List<TextMesh> textMenuEntries = new List<TextMesh>();

	private void Start ()
	{
		transform.SetParent(Camera.main.transform);
		// The z offset of 10 places it in front of the camera so it stays in view.
		transform.localPosition = new Vector3(0, 0, 10);

		int titleLength = 0;
		int entriesLength = 0;

		if (textTitle)
		{
			titleLength = textTitle.text.Length;
		}

		foreach (TextMesh textMesh in textMenuEntries)
		{
			if (textMesh)
			{
				if (textMesh.text.Length > entriesLength)
				{
					entriesLength = textMesh.text.Length;
				}
			}
		}

		// Background width adjustment
		if (spriteRenderer && entriesLength > 0)
		{
			// Width is half a unit per character, with 4 characters of padding for the title and 6
			// for entries. A title of 10 and an entry of 12 give (12+6)*0.5 = 9.
			if (titleLength + 4 > entriesLength + 6)
			{
				spriteRenderer.size = new Vector2((titleLength + 4) * 0.5f, spriteRenderer.size.y);
			}
			else
			{
				spriteRenderer.size = new Vector2((entriesLength + 6) * 0.5f, spriteRenderer.size.y);
			}
		}
	}

	public void MenuResume ()
	{
		// Restores normal game speed, which pausing is expected to have set to a lower value.
		Time.timeScale = 1;

		if (HudController.instance)
		{
			HudController.instance.SetVisible(true);
		}

		if(Music.instance)
		{
			Music.instance.UnPause();
		}

		// The overlay is destroyed rather than hidden, so a later pause needs a new instance.
		Destroy(gameObject);
	}
	
	public void MenuRestart ()
	{
		// NOTE: DO NOT UNPAUSE AUDIO. Audio sources will get destroyed when we load a new scene. The next 
		// scene's Start() method will immediately play audio, which will be also played after the pause 
		// menu is invoked a second time in the new scene (if the scene has not restarted in between).
		
		if(Music.instance)
		{
			Music.instance.Stop();
		}
		
		// Flag that the next load is a restart of this same scene.
		Player.restarting = true;

		if (UserInterface.instance)
		{
			UserInterface.instance.FadeOut(SceneManager.GetActiveScene().name, true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}
	
	public void MenuExit ()
	{
		// NOTE: DO NOT UNPAUSE AUDIO. Audio sources will get destroyed when we load a new scene. The next 
		// scene's Start() method will immediately play audio, which will be also played after the pause 
		// menu is invoked a second time in the new scene (if the scene has not restarted in between).

		if(Music.instance)
		{
			Music.instance.Stop();
		}

		// Exiting the how-to-play scene goes back to the title screen; every other scene goes back
		// to stage select.
		string sceneName = GameController.instance.currentScene == Globals.SceneName.Scene_0003_HowToPlay ?
			Globals.SceneName.Scene_0002_TitleScreen.ToString() : Globals.SceneName.Scene_0009_StageSelectScreen.ToString();

		if (UserInterface.instance)
		{
			UserInterface.instance.FadeOut(sceneName, true, false, false, 0.5f);
		}
		else
		{
			SceneManager.LoadScene(sceneName);
		}
	}
}
