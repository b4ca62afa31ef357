/*
 * Shows one leaderboard row: the public fields hold the entry's data, and UpdateEntryData copies
 * them into the portrait and text meshes. Each shadow list mirrors the text of its main mesh, and
 * the dark score text holds leading zeros so the score reads as eight digits.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardEntry : MonoBehaviour
{
    [Header("Leaderboard Entry Data")]
    public int position;
    /// <summary>
    /// 1-based: charIndex 1 selects playerPortraits[0].
    /// </summary>
    public int charIndex;
    public string playerName;
    public int playerScore;
    [Header("Components")]
    public List<TextMesh> textPlayerNameShadow = new List<TextMesh>();
    public List<TextMesh> textPlayerScoreShadow = new List<TextMesh>();
    public List<TextMesh> textPlayerScoreDarkShadow = new List<TextMesh>();
    public SpriteRenderer portraitRenderer;
    public TextMesh textPlayerName;
    public TextMesh textPlayerScore;
    public TextMesh textPlayerScoreDark;

    [Header("Player Portraits")]
    public List<Sprite> playerPortraits = new List<Sprite>();
    /// <summary>
    /// Each block runs only when its main component is assigned; the shadow meshes copy the main
    /// mesh's text after it is set, so they always match it.
    /// </summary>
    public void UpdateEntryData()
    {
        if (portraitRenderer)
        {
            portraitRenderer.sprite = playerPortraits[charIndex - 1];
        }
        if (textPlayerName)
        {
            textPlayerName.text = playerName;
            foreach (TextMesh textMesh in textPlayerNameShadow)
            {
                textMesh.text = textPlayerName.text;
            }
        }
        if (textPlayerScore)
        {
            textPlayerScore.text = playerScore.ToString();
            foreach (TextMesh textMesh in textPlayerScoreShadow)
            {
                textMesh.text = textPlayerScore.text;
            }
        }
        if (textPlayerScoreDark)
        {
            // Leading zeros that pad the score to eight digits: 1234 has four digits, giving
            // "0000". Scores of eight or more digits get an empty string, which also keeps the
            // count passed to new string from going negative.
            textPlayerScoreDark.text = (playerScore.ToString().Length > 7 ? "" : new string('0', 8 - playerScore.ToString().Length));
            foreach (TextMesh textMesh in textPlayerScoreDarkShadow)
            {
                textMesh.text = textPlayerScoreDark.text;
            }
        }
    }
}
