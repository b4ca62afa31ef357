/*
 * Stretches an opaque sprite over the main camera's view and waits timeToActivate seconds of
 * scaled time. It then lowers alpha over fadeTime seconds of unscaled time and destroys itself at
 * zero. Globals.fading stays true from Start until that destruction.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour

{
    
    public float fadeTime = 0.5f;

    public float timeToActivate = 1.0f;

    private SpriteRenderer spriteRenderer;

    private float alpha = 1.0f;

    private void Start()
    
    {
        Globals.fading = true;
        
        spriteRenderer = GetComponent<SpriteRenderer>();
        
        if (spriteRenderer)
        
        {
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
            
            Camera currentCamera = Camera.main;
            
            // Orthographic size is half the view height, plus one unit of overshoot. E.g. size 5
            // and aspect 16:9 give a height of 11 and a width of about 20.6.
            float screenHeight = 2.0f * currentCamera.orthographicSize + 1.0f;
            
            float screenWidth = screenHeight * currentCamera.aspect + 1.0f;
            
            transform.localScale = new Vector3(screenWidth, screenHeight);
            
            transform.SetParent(currentCamera.transform);
            
            // One unit along the camera's forward axis keeps the cover in front of the camera.
            transform.position = transform.parent.position + Vector3.forward;
        }
    }

    // Fade in.
    private void Update()
    
    {
        if (timeToActivate > 0.0f)
        
        {
            // The delay uses scaled time, so at a timeScale of 0 the fade never starts.
            timeToActivate -= Time.deltaTime;
        }

        if (timeToActivate <= 0.0f)
        
        {
            // With fadeTime 0.5 at 60 frames per second, alpha goes from 1 to 0 in about 30
            // frames.
            alpha -= Time.unscaledDeltaTime / fadeTime;
            
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);

            if (alpha <= 0.0f)
            
            {
                Destroy();
            }
        }
    }
    
    /// <summary>
    /// Clears the shared fading flag before removing the object.
    /// </summary>
    private void Destroy()
    
    {
        Globals.fading = false;
        
        Destroy(gameObject);
    }
}
