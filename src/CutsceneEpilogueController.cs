/*
 * Runs the ending cutscene as a state machine driven from Update. Intro slides the characters into
 * place and stops the background scroller. Dialog types each DialogMessage into the speaker's box
 * through the ShowText coroutine. Credits scrolls the credits container to a fixed point, holds,
 * fades the logo and music, then returns to the title screen through Reset. Update and ShowText
 * share dialogIndex, displayingText, displayNext and skipText: Update starts a message and turns
 * Confirm presses into skip or next requests, while ShowText does the typing and advances the
 * index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class CutsceneEpilogueController : MonoBehaviour {
    enum State
    {
        Intro,
        Dialog,
        FadeOut,
        Credits
    }

    /// <summary>
    /// This starts at Intro, the enum's default value.
    /// </summary>
    private State state;
    public Music.AudioClipType musicToPlay = Music.AudioClipType.Epilogue;
    /// <summary>
    /// Seconds after Dialog begins before the hints appear and the first message starts.
    /// </summary>
    private float timeToBeginDialog = 1f;
    [Header("Dialog Messages Settings")]
    public System.Collections.Generic.List<DialogMessage> dialogMessages = new System.Collections.Generic.List<DialogMessage>();
    /// <summary>
    /// This starts true so the first message opens without a key press. It is cleared when a
    /// message starts and set again by Confirm once the text is fully typed.
    /// </summary>
    public bool displayNext = true;
    public ScrollerLayered scrollerLayered;
    public Transform chars;
    private Vector3 charsStartPosition;
    public Transform creditsContainer;
    public Vector3 creditsTargetPosition = new Vector3( -8f, 28f, 0f );
    private float scrollSpeed = 2f;
    /// <summary>
    /// scrollSpeed1 keeps the base 2 units/s and scrollSpeed2 is ten times that, 20 units/s, used
    /// while Confirm is held.
    /// </summary>
    private float scrollSpeed1;
    private float scrollSpeed2;
    /// <summary>
    /// Seconds the finished credits stay still before the logo and music begin to fade; the fade
    /// itself lasts timeToFadeOutLogo.
    /// </summary>
    private float timeToShowLogo = 3f;
    private readonly float timeToFadeOutLogo = 3f;
    private bool fadingOut;
    public SpriteRenderer logo;
    private float alpha = 1f;
    [Header("Cutscene Dialog - Finn")]
    public Transform finnDialog;
    public TextMesh finnText;
    public TextMesh finnNextIndicator;
    [Header("Cutscene Dialog - Becca")]
    public Transform beccaDialog;
    public TextMesh beccaText;
    public TextMesh beccaNextIndicator;
    [Header("Cutscene Dialog - Teddy")]
    public Transform teddyDialog;
    public TextMesh teddyText;
    public TextMesh teddyNextIndicator;
    /// <summary>
    /// dialogIndex only advances when ShowText finishes a message, and Update and ShowText both
    /// read it to pick the current speaker.
    /// </summary>
    public int dialogIndex;
    public bool displayingText;
    public bool skipText;
    private TextMesh activeTextMesh;
    [Header("FadeOut Prefab")]
    public FadeOut fadeOutPrefab;
    private FadeOut fadeOutInstance;
    [Header("Credits Titles")]
    public TextMesh textTitles;
    public TextMesh[] textTitlesShadow;
    [Header("Controller Instructions")]
    public Transform controllerInstructionNext;
    public Transform controllerInstructionSkip;
    [Header("Blip Sound AudioSource")]
    public AudioSource audioSourceTextBlip;
    private bool nextButtonPressed;

    void Start()
    {
        if(chars)
        {
            // The characters' placed position is stored as the target. They are then moved 32
            // units left, so Intro slides them back at 4 units/s for 8 seconds.
            charsStartPosition = chars.position;
            chars.position += Vector3.left * 32f;
        }
        scrollSpeed1 = scrollSpeed;
        scrollSpeed2 = scrollSpeed1 * 10f;
        if (textTitles)
        {
            // Placeholders in the titles are replaced by upper-case localized strings. The shadow
            // meshes copy the finished text so they match the main title.
            textTitles.text = textTitles.text.Replace("[CREATED_BY]", StringLocalization.GetLocalizedString("[CREATED_BY]", StringLocalization.CharacterCasing.Upper));
            textTitles.text = textTitles.text.Replace("[GAME_DESIGN]", StringLocalization.GetLocalizedString("[GAME_DESIGN]", StringLocalization.CharacterCasing.Upper));
            textTitles.text = textTitles.text.Replace("[PROGRAMMER]", StringLocalization.GetLocalizedString("[PROGRAMMER]", StringLocalization.CharacterCasing.Upper));
            textTitles.text = textTitles.text.Replace("[ARTIST]", StringLocalization.GetLocalizedString("[ARTIST]", StringLocalization.CharacterCasing.Upper));
            textTitles.text = textTitles.text.Replace("[MUSIC_BY]", StringLocalization.GetLocalizedString("[MUSIC_BY]", StringLocalization.CharacterCasing.Upper));
            foreach (TextMesh t in textTitlesShadow)
            {
                if (t)
                {
                    t.text = textTitles.text;
                }
            }
        }
        if (Music.instance)
        {
            // Music restarts only if nothing is playing or a different clip is playing; the same
            // clip already playing carries on.
            if (!Music.instance.IsPlaying() || Music.instance.audioClipType != this.musicToPlay)
            {
                Music.instance.Play(this.musicToPlay, true);
            }
        }
    }
	
	void Update () {
        switch(state)
        {
            case State.Intro:
                {
                    if (chars)
                    {
                        chars.position = Vector3.MoveTowards(chars.position, charsStartPosition, 4f * Time.deltaTime);
                    }
                    // Exact equality is reached because MoveTowards returns the target itself once
                    // it is within one step.
                    if (chars.position == charsStartPosition)
                    {
                        if (scrollerLayered)
                        {
                            scrollerLayered.scrollSpeed = 0f;
                        }
                        state = State.Dialog;
                    }
                    break;
                }
            case State.Dialog:
                {
                    if (timeToBeginDialog > 0)
                    {
                        timeToBeginDialog -= Time.deltaTime;
                    }
                    else
                    {
                        // The skip and next hints appear only after the start delay.
                        if (!controllerInstructionSkip.gameObject.activeSelf)
                        {
                            controllerInstructionSkip.gameObject.SetActive(true);
                        }
                        if (!controllerInstructionNext.gameObject.activeSelf)
                        {
                            controllerInstructionNext.gameObject.SetActive(true);
                        }
                        // A new message starts only when none is typing and displayNext allows it.
                        // The speaker's box is shown alone and its next indicator hidden until
                        // typing ends.
                        if (dialogIndex < dialogMessages.Count && !displayingText && displayNext)
                        {
                            displayingText = true;
                            displayNext = false;
                            if (dialogMessages[dialogIndex].character == DialogMessage.Character.Finn)
                            {
                                activeTextMesh = finnText;
                                ShowDialogs(true, false, false);
                                finnNextIndicator.gameObject.SetActive(false);
                            }
                            else if (dialogMessages[dialogIndex].character == DialogMessage.Character.Becca)
                            {
                                activeTextMesh = beccaText;
                                ShowDialogs(false, true, false);
                                beccaNextIndicator.gameObject.SetActive(false);
                            }
                            else if (dialogMessages[dialogIndex].character == DialogMessage.Character.Teddy)
                            {
                                activeTextMesh = teddyText;
                                ShowDialogs(false, false, true);
                                teddyNextIndicator.gameObject.SetActive(false);
                            }
                            // The text is localized. If the mesh has a TextMeshController, the
                            // text is then passed through ResolveTextSize with that controller's
                            // per-row character limit.
                            activeTextMesh.text = StringLocalization.GetLocalizedString(dialogMessages[dialogIndex].dialogText);
                            TextMeshController tmc = activeTextMesh.GetComponent<TextMeshController>();
                            if (tmc)
                            {
                                activeTextMesh.text = TextMeshController.ResolveTextSize(StringLocalization.GetLocalizedString(activeTextMesh.text), tmc.maxCharCountPerRow);
                            }
                            // The coroutine is started by name with the final text. displayingText
                            // is already true, so a Confirm in this same frame sets skipText
                            // instead of advancing.
                            StartCoroutine("ShowText", activeTextMesh.text);
                        }
                        // After the last message, Confirm goes to the credits branch without
                        // setting displayNext. This condition is therefore met when dialogMessages
                        // is empty and displayNext keeps its starting true.
                        if (dialogIndex >= dialogMessages.Count && displayNext)
                        {
                            ShowDialogs(false, false, false);
                            if (controllerInstructionNext)
                            {
                                controllerInstructionNext.gameObject.SetActive(false);
                            }
                        }
                        if (Input.GetKeyDown(KeyCode.Return) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Confirm))
                        {
                            // Confirm after the last message has finished typing starts the
                            // credits and spawns a fade object with a 4-second fade time at
                            // sorting order 0.
                            if (dialogIndex >= dialogMessages.Count)
                            {
                                state = State.Credits;
                                ShowDialogs(false, false, false);
                                if (controllerInstructionNext)
                                {
                                    controllerInstructionNext.gameObject.SetActive(false);
                                }
                                if (fadeOutPrefab && !fadeOutInstance)
                                {
                                    fadeOutInstance = Instantiate(fadeOutPrefab, Vector3.zero, Quaternion.identity);
                                    fadeOutInstance.fadeTime = 4f;
                                    fadeOutInstance.GetComponent<SpriteRenderer>().sortingOrder = 0;
                                }
                            }
                            else
                            {
                                // While text is typing, Confirm completes it; once it is typed,
                                // Confirm allows the next message.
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
            case State.FadeOut:
                break;
            case State.Credits:
                {
                    // nextButtonPressed is sampled at the end of this case. Holding Confirm
                    // therefore raises the speed from 2 to 20 units/s from the following frame.
                    if (nextButtonPressed)
                    {
                        scrollSpeed = scrollSpeed2;
                    }
                    else
                    {
                        scrollSpeed = scrollSpeed1;
                    }
                    if(creditsContainer)
                    {
                        creditsContainer.position = Vector3.MoveTowards(creditsContainer.position, creditsTargetPosition, scrollSpeed * Time.deltaTime);
                        if (creditsContainer.position == creditsTargetPosition)
                        {
                            // The hold countdown runs only while the credits sit exactly at their
                            // target.
                            timeToShowLogo -= Time.deltaTime;
                            if (timeToShowLogo <= 0f)
                            {
                                // fadingOut makes the music fade start once rather than every
                                // frame.
                                if (!fadingOut)
                                {
                                    fadingOut = true;
                                    if (Music.instance)
                                    {
                                        Music.instance.FadeOut(timeToFadeOutLogo);
                                    }
                                }
                                if (logo)
                                {
                                    // Alpha falls by deltaTime / 3 each frame, reaching 0 after
                                    // about 3 seconds, the same length as the music fade.
                                    alpha -= Time.deltaTime / timeToFadeOutLogo;
                                    logo.color = new Color(1f, 1f, 1f, alpha);
                                    if (alpha <= 0f)
                                    {
                                        Reset();
                                    }
                                }
                                else
                                {
                                    // Without a logo the scene leaves as soon as the hold time
                                    // runs out.
                                    Reset();
                                }
                            }
                        }
                    }
                    nextButtonPressed = (Input.GetKey(KeyCode.Return) || InputMapper.instance.GetKey(InputMapper.JoystickButton.Confirm));
                    // Escape or Start skips the rest of the credits with a 3-second fade instead
                    // of Reset's 0.49-second default.
                    if (Input.GetKeyDown(KeyCode.Escape) || InputMapper.instance.GetKeyDown(InputMapper.JoystickButton.Start))
                    {
                        Reset(timeToFadeOutLogo);
                    }
                    break;
                }
        }
	}

    /// <summary>
    /// After a 0.5 s pause, types textToShow one character every 0.05 s. The loop runs Length + 1
    /// steps so the last step prints the full text: "Hi" shows "", "H", then "Hi". Afterwards it
    /// shows the speaker's next indicator, clears displayingText and advances dialogIndex.
    /// </summary>
    IEnumerator ShowText(string textToShow)
    {
        activeTextMesh.text = "";
        yield return new WaitForSeconds(0.5f);

        for(int charIndex = 0; charIndex < textToShow.Length + 1; charIndex++)
        {
            // A skip jumps charIndex to Length, so this step prints the whole text and the loop
            // ends. The flag is cleared so the next message types normally.
            if(skipText)
            {
                skipText = false;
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
                    if (charIndex > 0 && textToShow.Substring(charIndex - 1, 1) != " ")
                    {
                        audioSourceTextBlip.Play();
                    }
                }
            }
        }
        // dialogIndex still points at the message just typed, because it is only increased after
        // this.
        if (dialogMessages[dialogIndex].character == DialogMessage.Character.Finn)
        {
            finnNextIndicator.gameObject.SetActive(true);
        }
        else if (dialogMessages[dialogIndex].character == DialogMessage.Character.Becca)
        {
            beccaNextIndicator.gameObject.SetActive(true);
        }
        else if (dialogMessages[dialogIndex].character == DialogMessage.Character.Teddy)
        {
            teddyNextIndicator.gameObject.SetActive(true);
        }
        displayingText = false;
        dialogIndex++;
    }

    /// <summary>
    /// Returns to the title screen. With a UserInterface instance it fades music and screen over
    /// fadeTime; otherwise it loads the scene at once.
    /// </summary>
    void Reset(float fadeTime = 0.49f)
    {
        if (UserInterface.instance)
        {
            if (Music.instance)
            {
                Music.instance.FadeOut(fadeTime);
            }
            UserInterface.instance.FadeOut(Globals.SceneName.Scene_0002_TitleScreen.ToString(), true, false, false, fadeTime);
        }
        else
        {
            SceneManager.LoadScene(Globals.SceneName.Scene_0002_TitleScreen.ToString());
        }
    }

    /// <summary>
    /// Each box is switched on or off on its own, and a null box reference is skipped; passing all
    /// false hides every box.
    /// </summary>
    void ShowDialogs(bool setFinnDialogActive, bool setBeccaDialogActive, bool setTeddyDialogActive)
    {
        if (finnDialog)
        {
            finnDialog.gameObject.SetActive(setFinnDialogActive);
        }
        if (beccaDialog)
        {
            beccaDialog.gameObject.SetActive(setBeccaDialogActive);
        }
        if (teddyDialog)
        {
            teddyDialog.gameObject.SetActive(setTeddyDialogActive);
        }
    }
}
