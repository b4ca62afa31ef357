using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds the row width of a TextMesh and word-wraps text to fit it.
/// </summary>
public class TextMeshController : MonoBehaviour
{
    public int maxCharCountPerRow;

    /// <summary>
    /// Wraps text into rows of at most maxCharCountPerRow characters, breaking at spaces. Existing
    /// line breaks are kept, and a word longer than a row gets a row of its own. A width of 0 or
    /// less leaves the text as it is.
    /// </summary>
    public static string ResolveTextSize(string text, int maxCharCountPerRow)
    {
        if (string.IsNullOrEmpty(text) || maxCharCountPerRow <= 0)
        {
            return text;
        }

        List<string> rows = new List<string>();

        foreach (string line in text.Split('\n'))
        {
            StringBuilder row = new StringBuilder();

            foreach (string word in line.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (row.Length > 0 && row.Length + 1 + word.Length > maxCharCountPerRow)
                {
                    rows.Add(row.ToString());
                    row.Length = 0;
                }

                if (row.Length > 0)
                {
                    row.Append(' ');
                }

                row.Append(word);
            }

            rows.Add(row.ToString());
        }

        return string.Join("\n", rows);
    }
}
