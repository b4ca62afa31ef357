/*
 * Moves its object each frame by a constant velocity along its own local axes and, when
 * destroyOnExitScreen is set, destroys it after it passes the camera edge in its direction of
 * travel. Start disables the component when no GameController exists, or when disableIfNotStage2
 * is set outside Level_02, unless ignoreGameController is set.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {
	public bool destroyOnExitScreen;
	public Vector2 destroyPositionOffset;
	public bool disableIfNotStage2;
	public bool ignoreGameController;
	public Vector2 velocity;

	// Use this for initialization
	void Start () {
		if (!ignoreGameController) {
			if (GameController.instance) {
				if (disableIfNotStage2 && GameController.instance.currentScene != Globals.SceneName.Level_02) {
					enabled = false;
				}
			} else {
				enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		transform.Translate (velocity * Time.deltaTime);
		
		if (destroyOnExitScreen) {
			// Horizontal exits allow one unit past the camera width plus destroyPositionOffset.x;
			// vertical exits allow two units past the height.
			if (velocity.x < 0 && transform.position.x < - (Globals.mainCameraWidth + 1f) + destroyPositionOffset.x ||
				velocity.x > 0 && transform.position.x > Globals.mainCameraWidth + 1f + destroyPositionOffset.x) {
				
				Destroy (gameObject);
			
			} else if (velocity.y < 0 && transform.position.y < - Globals.mainCameraHeight - 2 ||
				velocity.y > 0 && transform.position.y > Globals.mainCameraHeight + 2) {
				
				Destroy (gameObject);
			}
		}
	}
}
