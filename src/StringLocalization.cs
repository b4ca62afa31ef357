using System.Collections.Generic;

/// <summary>
/// The game's text table, English only. A bracketed key is swapped for its text; any other string
/// comes back as it is, so already shown text can be passed through again.
/// </summary>
public static class StringLocalization
{
    public enum CharacterCasing
    {
        Normal,
        Upper
    }

    private static readonly Dictionary<string, string> texts = new Dictionary<string, string>()
    {
        { "[HIGHSCORE]", "HIGHSCORE" },
        { "[STAGE]", "Stage" },
        { "[LEVEL]", "Level" },
        { "[HOW_TO_PLAY]", "How to Play" },
        { "[STAGE_LOCKED]", "Stage locked" },
        { "[YOU]", "You" },
        { "[DIED]", "Died" },
        { "[ON]", "On" },
        { "[OFF]", "Off" },
        { "[PRESS_A_KEY]", "Press a key" },
        { "[PRESS_A_BUTTON]", "Press a button" },
        { "[CREATED_BY]", "Created by" },
        { "[GAME_DESIGN]", "Game design" },
        { "[PROGRAMMER]", "Programmer" },
        { "[ARTIST]", "Artist" },
        { "[MUSIC_BY]", "Music by" }
    };

    public static string GetLocalizedString(string key, CharacterCasing casing = CharacterCasing.Normal)
    {
        string text = key;

        if (key != null && texts.TryGetValue(key, out string value))
        {
            text = value;
        }

        if (text != null && casing == CharacterCasing.Upper)
        {
            text = text.ToUpperInvariant();
        }

        return text;
    }
}
