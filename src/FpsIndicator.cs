/*
 * Shows a smoothed frames-per-second figure as three-digit text and mirrors it into every shadow
 * text.
 */
using UnityEngine;
using System.Collections.Generic;

public class FpsIndicator : MonoBehaviour
{
	public TextMesh textFpsIndicator;
    public List<TextMesh> textShadows = new List<TextMesh>();

	private float deltaTime;

	private void Update()
	{
		// Exponential average moving 10% toward each frame's unscaled time. An average of 0.0167 s
		// shows as 60.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        if (textFpsIndicator)
        {
            // The "000" format pads values, e.g. 7 shows as "007".
            textFpsIndicator.text = Mathf.RoundToInt(1.0f / deltaTime).ToString("000");

            foreach (TextMesh textShadow in textShadows)
            {
                textShadow.text = textFpsIndicator.text;
            }
        }
	}
}
