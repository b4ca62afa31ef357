/*
 * Shows a speaker label and a dialog message that is typed out one character at a time.
 * SetInfoSignDialog starts each message: it swaps control placeholders for bound key names, wraps
 * the text when a TextMeshController is present, and sizes the background sprite to the line
 * count. It then stores the finished text and clears the mesh. Update reveals that stored text a
 * step at a time with a blip sound, and once it is fully shown colors every bracketed part red.
 * Start must run first so the per-character interval is set.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class InfoSignDialog : MonoBehaviour {
    public TextMesh textWhosTalking;
    public TextMesh textDialogMessage;
    public AudioSource textBlipSound;
    private string originalMessage;
    private bool showText;
    private int currentCharIndex;
    private float timeBetweenChars;
    private float timeForNextChar;


    void Start() {
        // One character per display refresh: at 60 Hz the interval is about 0.0167 s.
        timeBetweenChars = 1.00f / Screen.currentResolution.refreshRate;
    }

    void Update() {
        if (showText) {
            if (timeForNextChar > 0.00f) {
                timeForNextChar -= Time.deltaTime;
            } else {
                // Adding the interval rather than resetting it carries any overshoot into the next
                // wait.
                timeForNextChar += timeBetweenChars;

                // The first step shows an empty string: for "Hi" the steps show "", "H", "Hi",
                // then the index reaches 3 and typing stops.
                textDialogMessage.text = originalMessage.Substring(0, currentCharIndex);

                if (textBlipSound && Sound.soundsEnabled) {
                    textBlipSound.Play();
                }

                currentCharIndex += 1;
                if (currentCharIndex > originalMessage.Length) {
                    showText = false;

                    // The color tags are added only after typing ends, so Substring never cuts a
                    // tag in half. "[Jump]" becomes "[<color="red">Jump</color>]", and the
                    // brackets stay visible.
                    textDialogMessage.text = textDialogMessage.text.Replace("[", "[<color=\"red\">");
                    textDialogMessage.text = textDialogMessage.text.Replace("]", "</color>]");
                }
            }
        }
    }

    private string SetKeyMap(string dialogMessage) {
        // Without an InputMapper instance the placeholders stay as written.
        if (InputMapper.instance) {
            // With any joystick attached, directions become fixed words and action placeholders
            // use the joystick bindings. Otherwise every placeholder uses the keyboard bindings.
            if (InputMapper.instance.joysticks.Count > 0) {
                dialogMessage = dialogMessage.Replace("[left]", "Left");
                dialogMessage = dialogMessage.Replace("[right]", "Right");
                dialogMessage = dialogMessage.Replace("[down]", "Down");
                // The regex puts a space before each capital letter, digit or tilde, so a name
                // printing as "LeftArrow" becomes " Left Arrow".
                dialogMessage = dialogMessage.Replace("[grenade]", Regex.Replace(Globals.joystickInput.keyGrenade.ToString(), "[A-Z~0-9]", " $0"));
                dialogMessage = dialogMessage.Replace("[fire]", Regex.Replace(Globals.joystickInput.keyFire.ToString(), "[A-Z~0-9]", " $0"));
                dialogMessage = dialogMessage.Replace("[jump]", Regex.Replace(Globals.joystickInput.keyJump.ToString(), "[A-Z~0-9]", " $0"));
            } else {
                dialogMessage = dialogMessage.Replace("[left]", Regex.Replace(Globals.keyboardInput.keyArrowLeft.ToString(), "[A-Z~0-9]", " $0"));
                dialogMessage = dialogMessage.Replace("[right]", Regex.Replace(Globals.keyboardInput.keyArrowRight.ToString(), "[A-Z~0-9]", " $0"));
                dialogMessage = dialogMessage.Replace("[down]", Regex.Replace(Globals.keyboardInput.keyArrowDown.ToString(), "[A-Z~0-9]", " $0"));
                dialogMessage = dialogMessage.Replace("[grenade]", Regex.Replace(Globals.keyboardInput.keyGrenade.ToString(), "[A-Z~0-9]", " $0"));
                dialogMessage = dialogMessage.Replace("[fire]", Regex.Replace(Globals.keyboardInput.keyFire.ToString(), "[A-Z~0-9]", " $0"));
                dialogMessage = dialogMessage.Replace("[jump]", Regex.Replace(Globals.keyboardInput.keyJump.ToString(), "[A-Z~0-9]", " $0"));
            }

            // This removes the space the regex leaves right after an opening bracket, turning "[
            // Space" into "[Space".
            dialogMessage = dialogMessage.Replace("[ ", "[");
        }

        return dialogMessage;
    }

    public void SetInfoSignDialog(InfoSignTrigger.WhosTalking whosTalking, string dialogMessage) {
        if (textWhosTalking) {
            textWhosTalking.color = GetWhosTalkingColor(whosTalking);
            // Unknown shows "?????"; every other value shows its enum name in capitals, such as
            // "BECCA:".
            textWhosTalking.text = (whosTalking == InfoSignTrigger.WhosTalking.Unknown ? "?????" : whosTalking.ToString().ToUpper()) + ":";
        }

        dialogMessage = SetKeyMap(dialogMessage);

        if (textDialogMessage) {
            var textMeshController = textDialogMessage.GetComponent<TextMeshController>();
            if (textMeshController){
                // Wrapping happens before line counting and before the text is stored, so the
                // typed text and the sprite height match the wrapped layout.
                textDialogMessage.text = TextMeshController.ResolveTextSize(dialogMessage, textMeshController.maxCharCountPerRow);
            }else{
                textDialogMessage.text = dialogMessage;
            }
        }

        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer) {
            // Blank lines are dropped, so "\r\n" counts as a single break and empty lines add no
            // height.
            int totalLines = textDialogMessage.text.Split(new[] {
                '\r', '\n'
            }, System.StringSplitOptions.RemoveEmptyEntries).Length;
            // The height is 1.5 plus 0.75 per line: three lines give 3.75.
            spriteRenderer.size = new Vector2(spriteRenderer.size.x, 1.50f + totalLines * 0.75f);
        }

        // The full text is kept and the mesh cleared, so Update can reveal it from the start.
        originalMessage = textDialogMessage.text;
        textDialogMessage.text = "";
        showText = true;
    }

    /// <summary>
    /// Each named speaker has a fixed label color; None and any other value fall back to white.
    /// </summary>
    private Color GetWhosTalkingColor(InfoSignTrigger.WhosTalking whosTalking) {
        if (whosTalking == InfoSignTrigger.WhosTalking.General) {
            return new Color(0.3176471f, 0.6352941f, 0.0f, 1.0f);
        } else if (whosTalking == InfoSignTrigger.WhosTalking.Becca) {
            return new Color(0.8901961f, 0.3176471f, 0.0f, 1.0f);
        } else if (whosTalking == InfoSignTrigger.WhosTalking.Teddy) {
            return new Color(0.4745098f, 0.4745098f, 0.4745098f, 1.0f);
        } else if (whosTalking == InfoSignTrigger.WhosTalking.Unknown) {
            return new Color(0.2549020f, 0.2549020f, 1.0f, 1.0f);
        } else {
            return Color.white;
        }
    }
}
