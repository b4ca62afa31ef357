/*
 * Forces the sprite to white and fades it from opaque over half a second of scaled time. It then
 * destroys the object.
 */
using UnityEngine;

public class FadeOutAndDestroy : MonoBehaviour 
{
    private SpriteRenderer spriteRenderer;

    private float alpha = 1.0f;
    private float fadeSpeed = 2.0f;
	
	private void Start () 
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	void Update () 
    {
        // The check runs before the decrement, so one frame renders at alpha zero or below.
        if (alpha <= 0f)
        {
            Destroy(gameObject);
        }

        alpha -= fadeSpeed * Time.deltaTime;
	    spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, alpha);
	}
}
