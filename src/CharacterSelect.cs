/*
 * Makes sure persistent data is initialized and loaded once, then plays musicToPlay.
 */
using UnityEngine;

public class CharacterSelect : MonoBehaviour
{
    public Music.AudioClipType musicToPlay = Music.AudioClipType.Menu;

    private void Awake()
    {
		if (!PersistentData.isDataInitialized)
        {
            PersistentData.InitializeData();

            // Load game params
            Persistence.Load("CharacterSelect.Start()");
        }
    }

    private void Start()
    {
		if (Music.instance)
		{
			// Restarts only when nothing is playing or a different clip type is active.
			if (!Music.instance.IsPlaying() || Music.instance.audioClipType != musicToPlay)
			{
				Music.instance.Play(musicToPlay, true);
			}
		}
    }
}
