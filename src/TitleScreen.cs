/*
 * Runs the title screen. On the first visit in a run, Start records where each transform in
 * biolabLetters and wars rests, then moves the letters up and wars down. Update waits out
 * timeToShowIntro, then moves each piece back at 50 units per second, with a camera shake and a
 * sound the first time each one lands. Once wars has landed, Update calls ShowMenuItems every
 * frame, which reveals the menu entries one after another and finally enables the menu and clears
 * the static showIntro flag. Later loads of the scene skip the intro and only make sure the menu
 * music plays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour {
    public Music.AudioClipType musicToPlay = Music.AudioClipType.Menu;
    
    public Transform wars;
    public float timeToShowIntro = 2.0f;
    public List<Transform> biolabLetters = new List<Transform>();
    /// <summary>
    /// Resting positions captured in Start, one per letter in list order, with wars appended last;
    /// Update indexes it in step with biolabLetters and reads the final slot for wars.
    /// </summary>
    private List<Vector2> targetPositions = new List<Vector2>();
    /// <summary>
    /// One flag per slot of targetPositions, so each piece shakes the camera and plays its bump
    /// sound only on its first landing.
    /// </summary>
    private List<bool> letterBumped = new List<bool>();
    public List<ExplosionFragment> explosionFragments = new List<ExplosionFragment>();

    /// <summary>
    /// Static, so it survives scene reloads: after ShowMenuItems sets it false, returning to this
    /// scene shows the menu at once without the intro.
    /// </summary>
    private static bool showIntro = true;
    
    [Header("Main Menu")] public Menu menu;
    
    [Header("Menu Entries")] public Transform menuEntry1;
    public Transform menuEntry2;
    public Transform menuEntry3;
    public Transform menuEntry4;
    public Transform menuEntry5;
    public Transform menuIndicator;

    [Header("Other GameObjects")] public Transform controllerInstructions;
    public Transform textCopyright;

    [Header("Highscore")] public TextMesh textHighscore;
    public List<TextMesh> textHighscoreShadows = new List<TextMesh>();

    /// <summary>
    /// Countdowns used one after another by ShowMenuItems: each entry appears 0.25 s after the
    /// previous one, and the indicator appears 0.5 s after the fifth entry.
    /// </summary>
    float timeToShowMenuEntry1 = 0.25f;
    float timeToShowMenuEntry2 = 0.25f;
    float timeToShowMenuEntry3 = 0.25f;
    float timeToShowMenuEntry4 = 0.25f;
    float timeToShowMenuEntry5 = 0.25f;
    float timeToShowMenuIndicator = 0.5f;
    
    [Header("SFX")] public AudioSource bump1;
    public AudioSource bump2;

    /// <summary>
    /// Persisted data is loaded only while PersistentData reports it is not initialized. The sound
    /// setting defaults to on (1) when PlayerPrefs has no stored value.
    /// </summary>
    private void Awake() {
        if (PersistentData.isDataInitialized == false) {
            PersistentData.InitializeData();
            Persistence.Load("TitleScreen.Start()");
        }

        Sound.soundsEnabled = PlayerPrefs.GetInt("soundsEnabled", 1) == 1;
    }

    private void Start() {
        // Hides everything the intro reveals later. When showIntro is false these objects keep the
        // state they have in the scene.
        if (showIntro) {
            menu.enabled = false;
            menuEntry1.gameObject.SetActive(false);
            menuEntry2.gameObject.SetActive(false);
            menuEntry3.gameObject.SetActive(false);
            menuEntry4.gameObject.SetActive(false);
            menuEntry5.gameObject.SetActive(false);
            menuIndicator.gameObject.SetActive(false);
            controllerInstructions.gameObject.SetActive(false);
            
            textCopyright.gameObject.SetActive(false);
            textHighscore.gameObject.SetActive(false);
        }
        
        if (showIntro) {
            foreach (Transform letter in biolabLetters) {
                Vector2 position = letter.transform.position;
                targetPositions.Add(position);
                letterBumped.Add(false);
                // Later letters start higher: the first is raised 15 units and the second 30. At
                // 50 units/s the first takes 0.3 s to land and the second 0.6 s.
                letter.position += Vector3.up * (15 * (biolabLetters.IndexOf(letter) + 1));
            }
            targetPositions.Add(wars.position);
            letterBumped.Add(false);
            // wars starts 110 units below its rest position. At the same speed it takes 2.2 s to
            // land, so it normally lands after the letters.
            wars.position += Vector3.down * (110f);
        } else {
            // Music is restarted only if nothing is playing or a different clip type is playing,
            // so a menu track carried over from another scene keeps running.
            if (Music.instance) {
                if (!Music.instance.IsPlaying() || Music.instance.audioClipType != musicToPlay) {
                    Music.instance.Play(musicToPlay, true);
                }
            }
        }
    }

    void Update() {
        if (showIntro) {
            if (timeToShowIntro > 0) {
                timeToShowIntro -= Time.deltaTime;
            } else {
                for (int i = 0; i < biolabLetters.Count; i++) {
                    // Moving through Vector2 sets z to 0 on assignment, which matches the target
                    // cast back to Vector3. MoveTowards returns the target exactly once it is
                    // within one step, so the equality test does become true.
                    biolabLetters[i].position = Vector2.MoveTowards(biolabLetters[i].position, targetPositions[i], 50 * Time.deltaTime);
                    if (biolabLetters[i].position == (Vector3)targetPositions[i] && !letterBumped[i]) {
                        letterBumped[i] = true;
                        CameraFollow.Shake(0.25f);
                        if (Sound.soundsEnabled) bump1.Play();
                    }
                }
                
                // Only wars decides when the menu starts to appear: ShowMenuItems runs every frame
                // once wars rests, whether or not every letter has landed.
                wars.position = Vector2.MoveTowards(wars.position, targetPositions[targetPositions.Count - 1], 50 * Time.deltaTime);
                if (wars.position == (Vector3)targetPositions[targetPositions.Count - 1]) {
                    // On its first arrival only, wars gives a stronger shake than a letter and
                    // switches on every explosion fragment.
                    if (letterBumped[targetPositions.Count - 1] == false) {
                        letterBumped[targetPositions.Count - 1] = true;
                        CameraFollow.Shake(0.50f);
                        if (Sound.soundsEnabled) bump2.Play();
                        foreach (ExplosionFragment explosionFragment in explosionFragments) {
                            explosionFragment.transform.gameObject.SetActive(true);
                        }
                    }
                    ShowMenuItems();
                }
            }
        }

        // Rebuilt every frame and padded to eight digits, so a score of 1234 shows as "00001234".
        // Each shadow copies the same string.
        if (textHighscore) {
            textHighscore.text = StringLocalization.GetLocalizedString("[HIGHSCORE]", StringLocalization.CharacterCasing.Normal) + ": " + Globals.highscore_arcade.ToString("00000000");
            foreach (TextMesh textHighscoreShadow in textHighscoreShadows) {
                textHighscoreShadow.text = textHighscore.text;
            }
        }
    }

    /// <summary>
    /// Each call returns at the first countdown still running, so one more element appears each
    /// time a countdown reaches zero. Nothing advances while Globals.fading is true. The last step
    /// enables the menu and clears showIntro, which stops Update from calling this again.
    /// </summary>
    void ShowMenuItems() {
        if (Globals.fading == false) {
            if (timeToShowMenuEntry1 > 0) {
                timeToShowMenuEntry1 -= Time.deltaTime;
                return;
            }

            menuEntry1.gameObject.SetActive(true);

            if (timeToShowMenuEntry2 > 0) {
                timeToShowMenuEntry2 -= Time.deltaTime;
                return;
            }

            menuEntry2.gameObject.SetActive(true);

            if (timeToShowMenuEntry3 > 0) {
                timeToShowMenuEntry3 -= Time.deltaTime;
                return;
            }

            menuEntry3.gameObject.SetActive(true);

            if (timeToShowMenuEntry4 > 0) {
                timeToShowMenuEntry4 -= Time.deltaTime;
                return;
            }

            menuEntry4.gameObject.SetActive(true);

            if (timeToShowMenuEntry5 > 0) {
                timeToShowMenuEntry5 -= Time.deltaTime;
                return;
            }

            menuEntry5.gameObject.SetActive(true);

            if (timeToShowMenuIndicator > 0) {
                timeToShowMenuIndicator -= Time.deltaTime;
                return;
            }

            menuIndicator.gameObject.SetActive(true);
            
            controllerInstructions.gameObject.SetActive(true);
            
            textCopyright.gameObject.SetActive(true);
            textHighscore.gameObject.SetActive(true);
            
            if (Music.instance) {
                if (!Music.instance.IsPlaying() || Music.instance.audioClipType != musicToPlay) {
                    Music.instance.Play(musicToPlay, true);
                }
            }
            
            menu.enabled = true;
            showIntro = false;
        }
    }

    public void MenuEntryPlay() {
        string levelToLoad = Globals.SceneName.Scene_0008_CharacterSelectScreen.ToString();
        LoadScene(levelToLoad);
    }

    /// <summary>
    /// Resets the stage bonus and the player's static data before loading the how-to-play scene,
    /// and asks for the music to fade out.
    /// </summary>
    public void MenuEntryTestScene1() {
        GameController.ResetStageBonus();
        Player.ResetPlayerStaticData(true);
        string levelToLoad = Globals.SceneName.Scene_0003_HowToPlay.ToString();
        LoadScene(levelToLoad, true);
    }

    public void MenuEntryLeaderboards() {
        string levelToLoad = Globals.SceneName.Scene_0004_Leaderboards.ToString();
        LoadScene(levelToLoad);
    }

    public void MenuEntryOptions() {
        string levelToLoad = Globals.SceneName.Scene_0005_Options.ToString();
        LoadScene(levelToLoad);
    }

    /// <summary>
    /// Passes an empty scene name with quitGame set, leaving the quit to UserInterface.FadeOut.
    /// </summary>
    public void MenuEntryQuit() {
        string levelToLoad = "";
        LoadScene(levelToLoad, true, true);
    }

    /// <summary>
    /// Uses the UserInterface fade when an instance exists, fading the music only when asked to and
    /// a Music instance exists. Otherwise it loads the scene at once.
    /// </summary>
    void LoadScene(string sceneName, bool fadeOutMusic = false, bool quitGame = false) {
        if (UserInterface.instance) {
            if (fadeOutMusic && Music.instance) {
                Music.instance.FadeOut();
            }

            UserInterface.instance.FadeOut(sceneName, true, false, quitGame);
        } else {
            SceneManager.LoadScene(sceneName);
        }
    }
}
