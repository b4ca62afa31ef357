/*
 * Stretches a sprite over the main camera's view and raises its alpha over fadeTime seconds of
 * unscaled time. The fade is held while the Steam overlay is active. When the sprite is opaque,
 * LoadScene runs once: it collects garbage, then optionally resets timeScale, saves, quits, and
 * loads sceneToLoad. Start sets Globals.fading to true.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeOut : MonoBehaviour

{
	
	/// <summary>
	/// Only a non-empty name triggers a scene load.
	/// </summary>
	public string sceneToLoad;
	
	public float fadeTime = 0.5f;
	
	private SpriteRenderer spriteRenderer;
	
	[HideInInspector]
	public float alpha;

    public bool setTimeScale;

	public bool saveGame;

    public bool exitGame;

	// Initialize fading and set color to transparent.
	private void Start()
	
	{
		Globals.fading = true;

		spriteRenderer = GetComponent<SpriteRenderer>();

		if (spriteRenderer)
		
		{
			spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
			
			Camera currentCamera = Camera.main;
			
			float screenHeight = 2.0f * currentCamera.orthographicSize + 1.0f;
			
			float screenWidth = screenHeight * currentCamera.aspect + 1.0f;
			
			transform.localScale = new Vector3(screenWidth, screenHeight);
			
			transform.SetParent(currentCamera.transform);
			
			transform.position = transform.parent.position + Vector3.forward;
		}
	}
	
	// Fade out.
	private void Update()
	
	{
        // Unscaled time keeps running while the overlay is open, so progress is held here instead.
        if (!SteamOverlay.overlayActive)
        {
            alpha += Time.unscaledDeltaTime / fadeTime;

            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);

            if (alpha >= 1.0f)
            {
                // Only once: with no scene to load, this object stays, and would save and collect
                // again every frame.
                LoadScene();
                enabled = false;
            }
        }
	}
	
	// Load the new scene.
	private void LoadScene()
	
	{
        GC.Collect();

        if (setTimeScale)
        
        {
            // Time.timeScale carries across scene loads, so this resets it for the next scene.
            Time.timeScale = 1;
        }

		if (saveGame)
		
		{
			Persistence.Save("FadeOut.LoadScene()");
		}

        if (exitGame)
        
        {
            Application.Quit();
        }

		if (sceneToLoad != "")
		
		{
            SceneManager.LoadScene(sceneToLoad);
		}
	}
}
