/*
 * Holds a speaker, message and dialog offset for an info sign, replacing the message with its
 * localized text in Awake.
 */
using UnityEngine;

public class InfoSignTrigger : MonoBehaviour {
    public enum WhosTalking {
        None = 0,
        General = 1,
        Becca = 2,
        Teddy = 3,
        Unknown = 4
    };

    public WhosTalking whosTalking;
    public string dialogMessage;
    public Vector2 dialogPositionOffset = new Vector2(0.00f, 0.00f);

    void Awake() {
        dialogMessage = StringLocalization.GetLocalizedString(dialogMessage, StringLocalization.CharacterCasing.Normal);
    }
}
