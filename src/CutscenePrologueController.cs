/*
 * Runs the opening cutscene in two states. Part1 waits 2 s, then keeps spawning explosions at
 * random points while alienShip still exists. Once that object is gone, it shows a caption, fades
 * to black, and clears the first scene's objects before switching to Part2 and the prologue music.
 * Part2 types each DialogMessage into the General or Soldier box through the ShowText coroutine,
 * using displayNext, displayingText, skipText and dialogIndex shared with Update. Confirm after
 * the last message, or Escape or Start at any time outside a fade, leaves for the title screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class CutscenePrologueController : MonoBehaviour {
    enum State
    {
        Part1,
        Part2
    }

    /// <summary>
    /// This starts at Part1, the enum's default value.
    /// </summary>
    private State state;
    public GameObject backgroundHolder;
    public GameObject alienShip;
    public GameObject textNewYork1985;
    /// <summary>
    /// These timers run one after another once the ship is gone: 2 s before the caption, 4 s before
    /// the fade, and 1 s of black before Part2.
    /// </summary>
    private float timeToShowText = 2f;
    private float timeToFadeOut = 4f;
    public FadeOut fadeOutPrefab;
    private FadeOut fadeOutInstance;
    private float timeToChangePart = 1f;
    /// <summary>
    /// Explosions start after 2 s, then come every 0.3 s with up to 0.15 s of random spread either
    /// way.
    /// </summary>
    private float timeToBeginExplosions = 2f;
    private float timeBetweenExplosions = 0.3f;
    private float timeToBeginDialog = 1f;
    public float explosionVolume;
    public Explosion16px explosionPrefab;
    /// <summary>
    /// Starts at 0, so the first explosion fires as soon as the start delay ends.
    /// </summary>
    private float timeForNextExplosion;
    public System.Collections.Generic.List<DialogMessage> dialogMessages = new System.Collections.Generic.List<DialogMessage>();
    public bool displayNext = true;
    public Transform generalDialog;
    public TextMesh generalText;
    public TextMesh generalNextIndicator;
    public Transform soldierDialog;
    public TextMesh soldierText;
    public TextMesh soldierNextIndicator;
    public int dialogIndex;
    public bool displayingText;
    public bool skipText;
    private TextMesh activeTextMesh;
    public Transform controllerInstructionNext;
    public Transform controllerInstructionSkip;
    public AudioSource audioSourceTextBlip;

    void Start()
    {
        textNewYork1985.SetActive(false);
        ShowDialogs(false, false);
    }

	void Update () {
        switch (state)
        {
            case State.Part1:
                {
                    if (!alienShip) //alien ship was destroyed, advance timer so we can start the dialog
                    {
                        // Each branch of this else-if chain runs only after the ones above have
                        // finished. The steps therefore happen in order, one branch per frame, and
                        // never overlap.
                        if (timeToShowText > 0f)
                        {
                            timeToShowText -= Time.deltaTime;
                        }
                        else if (!textNewYork1985.activeSelf)
                        {
                            textNewYork1985.SetActive(true);
                        }
                        else if (timeToFadeOut > 0f)
                        {
                            timeToFadeOut -= Time.deltaTime;
                        }
                        else if (!fadeOutInstance)
                        {
                            if (fadeOutPrefab)
                            {
                                fadeOutInstance = Instantiate(fadeOutPrefab, Vector3.zero, Quaternion.identity);
                                fadeOutInstance.fadeTime = 2f;
                                // Sorting order 100 draws the fade over lower-ordered sprites in
                                // its sorting layer, so the first scene is covered while it is
                                // swapped out.
                                fadeOutInstance.GetComponent<SpriteRenderer>().sortingOrder = 100;
                            }
                        }
                        else if (fadeOutInstance.alpha >= 1f)
                        {
                            if (timeToChangePart > 0f)
                            {
                                timeToChangePart -= Time.deltaTime;
                            }
                            else //load part 2
                            {
                                // The first scene's background, caption and the fade object are
                                // destroyed together, and Prologue music starts.
                                GameObject.Destroy(backgroundHolder);
                                GameObject.Destroy(textNewYork1985);
                                GameObject.Destroy(fadeOutInstance.gameObject);
                                // The Escape check after the switch is blocked while
                                // Globals.fading is true, so clearing it here lets Part2 be
                                // skipped.
                                Globals.fading = false;
                                state = State.Part2;
                                if (Music.instance)
                                {
                                    Music.instance.Play(Music.AudioClipType.Prologue, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (timeToBeginExplosions > 0f) //give a few seconds before exploding the ship
                        {
                            timeToBeginExplosions -= Time.deltaTime;
                        }
                        else
                        {
                            if (timeForNextExplosion > 0f) //keep exploding the ship over and over
                            {
                                timeForNextExplosion -= Time.deltaTime;
                            }
                            else
                            {
                                // Using += keeps any overshoot. If the timer ended at -0.02 and
                                // the roll is 0.3, the next explosion comes 0.28 s later; rolls
                                // range from 0.15 to 0.45 s.
                                timeForNextExplosion += Random.Range(timeBetweenExplosions - 0.15f, timeBetweenExplosions + 0.15f);
                                if (explosionPrefab)
                                {
                                    // Explosions appear at random within x -6..0 and y -3..-1.
                                    // Their pitch varies by up to 7.5% either way, and they use
                                    // the current explosionVolume.
                                    Explosion16px explosionInstance = Instantiate(explosionPrefab, new Vector2( Random.Range(-6f, 0f), Random.Range(-3f, -1f) ), Quaternion.identity);
                                    AudioSource aSource = explosionInstance.GetComponentInChildren<AudioSource>();
                                    if (aSource)
                                    {
                                        aSource.pitch = Random.Range(0.925f, 1.075f);
                                        aSource.volume = explosionVolume;
                                    }
                                }
                            }
                            // Volume drifts toward 0.5 at 0.25 per second from its Inspector
                            // value, so 0 reaches 0.5 after 2 seconds.
                            explosionVolume = Mathf.MoveTowards(explosionVolume, 0.5f, Time.deltaTime / 4f);
                        }
                    }
                    break;
                }
            case State.Part2:
                {
                    if (timeToBeginDialog > 0)
                    {
                        timeToBeginDialog -= Time.deltaTime;
                    }
                    else
                    {
                        if (!controllerInstructionSkip.gameObject.activeSelf)
                        {
                            controllerInstructionSkip.gameObject.SetActive(true);
                        }
                        if (!controllerInstructionNext.gameObject.activeSelf)
                        {
                            controllerInstructionNext.gameObject.SetActive(true);
                        }
                        // A new message starts only when none is typing and displayNext allows it.
                        // The speaker's box is shown alone, with its next indicator hidden until
                        // typing ends.
                        if (dialogIndex < dialogMessages.Count && !displayingText && displayNext)
                        {
                            displayingText = true;
                            displayNext = false;
                            if (dialogMessages[dialogIndex].character == DialogMessage.Character.General)
                            {
                                activeTextMesh = generalText;
                                ShowDialogs(true, false);
                                generalNextIndicator.gameObject.SetActive(false);
                            }
                            else if (dialogMessages[dialogIndex].character == DialogMessage.Character.Soldier)
                            {
                                activeTextMesh = soldierText;
                                ShowDialogs(false, true);
                                soldierNextIndicator.gameObject.SetActive(false);
                            }
                            activeTextMesh.text = StringLocalization.GetLocalizedString(dialogMessages[dialogIndex].dialogText);
                            TextMeshController tmc = activeTextMesh.GetComponent<TextMeshController>();
                            if (tmc)
                            {
                                activeTextMesh.text = TextMeshController.ResolveTextSize(StringLocalization.GetLocalizedString(activeTextMesh.text), tmc.maxCharCountPerRow);
                            }
                            // displayingText is already true, so a Confirm in this same frame sets
                            // skipText instead of advancing.
                            StartCoroutine("ShowText", activeTextMesh.text);
                        }
                        if (dialogIndex >= dialogMessages.Count && displayNext)
                        {
                            ShowDialogs(false, false);
                            if (controllerInstructionNext)
                            {
                                controllerInstructionNext.gameObject.SetActive(false);
                            }
                        }
                        if (Input.GetKeyDown(KeyCode.Return) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Confirm))
                        {
                            // Confirm after the last message has been typed leaves the cutscene;
                            // before that, it completes the typing or allows the next message.
                            if (dialogIndex >= dialogMessages.Count)
                            {
                                FadeOut();
                            }
                            else
                            {
                                if (displayingText)
                                {
                                    skipText = true;
                                }
                                else
                                {
                                    displayNext = true;
                                }
                            }
                        }
                    }
                    break;
                }
        }
        // This runs outside the state switch, so either part can be skipped, unless the Steam
        // overlay is open or a fade is in progress.
        if (!SteamOverlay.overlayActive && !Globals.fading)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Start))
            {
                FadeOut();
            }
        }
    }

    /// <summary>
    /// After a 0.5 s pause, types one character every 0.05 s over Length + 1 steps, so the final
    /// step shows the full text. Afterwards it shows the speaker's next indicator and advances
    /// dialogIndex.
    /// </summary>
    IEnumerator ShowText(string textToShow)
    {
        activeTextMesh.text = "";
        yield return new WaitForSeconds(0.5f);

        for (int charIndex = 0; charIndex < textToShow.Length + 1; charIndex++)
        {
            if (skipText)
            {
                skipText = false;
                // A skip jumps to the full text in one step and clears the flag for the next
                // message.
                charIndex = textToShow.Length;
            }
            else
            {
                yield return new WaitForSeconds(0.05f);
            }
            activeTextMesh.text = textToShow.Substring(0, charIndex);
            if (audioSourceTextBlip)
            {
                if (Sound.soundsEnabled)
                {
                    // Checks the character just typed; spaces and the empty first step are silent.
                    if (charIndex > 0 && textToShow.Substring(charIndex-1,1) != " ")
                    {
                        audioSourceTextBlip.Play();
                    }
                }
            }
        }
        // dialogIndex still refers to the message just typed here.
        if (dialogMessages[dialogIndex].character == DialogMessage.Character.General)
        {
            generalNextIndicator.gameObject.SetActive(true);
        }
        else if (dialogMessages[dialogIndex].character == DialogMessage.Character.Soldier)
        {
            soldierNextIndicator.gameObject.SetActive(true);
        }

        displayingText = false;
        dialogIndex++;
    }

    /// <summary>
    /// With a UserInterface instance, fades the music over 0.49 s and hands the main camera's
    /// transform to the screen fade toward the title screen. Otherwise it loads the title scene
    /// directly.
    /// </summary>
    void FadeOut()
    {
        if (UserInterface.instance)
        {
            if (Music.instance)
            {
                Music.instance.FadeOut(0.49f);
            }
            UserInterface.instance.FadeOut(Globals.SceneName.Scene_0002_TitleScreen.ToString(), Camera.main.transform);
        }
        else
        {
            SceneManager.LoadScene(Globals.SceneName.Scene_0002_TitleScreen.ToString());
        }
    }

    void ShowDialogs(bool setGeneralDialogActive, bool setSoldierDialogActive)
    {
        if (generalDialog)
        {
            generalDialog.gameObject.SetActive(setGeneralDialogActive);
        }
        if (soldierDialog)
        {
            soldierDialog.gameObject.SetActive(setSoldierDialogActive);
        }
    }
}
