/*
 * Creates and places the game's on-screen UI objects from prefabs: scene fades, queued
 * notifications, floating point numbers, stage banners and an optional FPS counter. Awake sets the
 * static instance and picks the parent transform, so these methods depend on Awake having run
 * first. Most new objects are parented to that transform or to the main camera, with a local z of
 * 10 so they sit in front of the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class UserInterface : MonoBehaviour {
    /// <summary>
    /// Notifications waiting to be shown; ShowNotification(string, float) only displays one when it
    /// is the sole entry in the list.
    /// </summary>
    [HideInInspector]
    public List<UI.Notification> notificationList = new List<UI.Notification>();   // Queue of notifications

    public bool showFpsIndicator;
    //helps to move the ingame objects to the right place inside the scene overview
    public bool setMainCameraAsParent = true;
    //overall parent Transform deafult: MainCamera
    public Transform parentTransform;
    public FadeOut fadeOutPrefab;
    public Notification notificationPrefab;
    public FpsIndicator fpsIndicatorPrefab;
    public StageLevelIndicator stageLevelIndicatorPrefab;
    public GameObject pointIndicatorPrefab;

    /// <summary>
    /// Each Awake overwrites this, so the last UserInterface to wake is the one other code reaches.
    /// </summary>
    public static UserInterface instance;

    void Awake() {
        instance = this;

        //decide the parent transform
        if (setMainCameraAsParent) {
            // Camera.main must exist when Awake runs, or this line fails.
            this.parentTransform = Camera.main.transform;
        }

        if (showFpsIndicator) {
			if (fpsIndicatorPrefab) {
                // Parented to the main camera rather than parentTransform, so the counter follows
                // the camera even when setMainCameraAsParent is false.
                var fpsIndicator = GameObject.Instantiate( fpsIndicatorPrefab, this.transform.position, Quaternion.identity, Camera.main.transform );
                fpsIndicator.transform.localPosition = new Vector3(13.5f, -7.5f, 10);
			}
        }

        // Reads the saved vSync setting, and uses 0 (vSync off) when no value has been stored yet.
        QualitySettings.vSyncCount = PlayerPrefs.GetInt( "vSyncCount", 0 );
    }

    void Start() {
            Cursor.visible = false;
    }

    public void FadeOut(string sceneToLoad, bool setTimeScale = true, bool saveGame = false, bool exitGame = false, float fadeTime = 0.5f) {
        //check prefab
        if (fadeOutPrefab) {
            // The new fade is parented after its fields are set, so every option given here
            // reaches it.
            FadeOut newFadeOut = Instantiate( fadeOutPrefab );
            newFadeOut.sceneToLoad = sceneToLoad;
            newFadeOut.setTimeScale = setTimeScale;
            //saving
            newFadeOut.saveGame = saveGame;
            newFadeOut.exitGame = exitGame;
            newFadeOut.transform.SetParent( parentTransform );

            newFadeOut.fadeTime = fadeTime;
        }
    }

    public void FadeOut(string sceneToLoad, Transform parent) {
        //check prefab
        if (fadeOutPrefab) {
            // Only the scene name and parent are set; every other fade option keeps the prefab's
            // value.
            FadeOut newFadeOut = Instantiate( fadeOutPrefab );
            newFadeOut.sceneToLoad = sceneToLoad;
            newFadeOut.transform.SetParent( parent );
        }
    }

    public void ShowNotification(string notificationMessage, float timeToDestroy) {
        UI.Notification n = new UI.Notification();
        n.message = notificationMessage;
        n.lifetime = timeToDestroy;
        // A notification added while earlier ones are still in the list is only queued; this
        // method does not display it.
        this.notificationList.Add( n );

        //if this is the only notification in the list show it
        if (this.notificationList.Count == 1) {
            ShowNotification( this.notificationList[0] );
        }
    }

    public void ShowNotification(UI.Notification n) {
        if (notificationPrefab) {
            Notification newNotification = Instantiate( notificationPrefab );
            newNotification.notification = n;
            newNotification.notificationMessage = n.message;
            newNotification.timeToDestroy = n.lifetime;
            // Width is half a unit per character plus half a unit, e.g. "Hello" (5 characters)
            // gives (5 + 1) * 8 / 16 = 3.
            newNotification.notificationSize = new Vector2( (n.message.Length + 1) * 8f * 1 / 16, 1 );
            newNotification.transform.SetParent( parentTransform );
            newNotification.transform.localPosition = new Vector3( 0, 6, 10 );
        }
    }

    public void ShowPointIndicator(Vector2 position, int points) {
        if (pointIndicatorPrefab) {
            // Spawned at the given world position with no parent, and removed automatically after
            // one second.
            GameObject pointIndicator = Instantiate( pointIndicatorPrefab, position, Quaternion.identity );
            Destroy( pointIndicator, 1f );
            // Every TextMesh under the prefab gets the same number, so a main text and its copies
            // stay in sync.
            TextMesh[] pointIndicatorTexts = pointIndicator.GetComponentsInChildren<TextMesh>();
            foreach (var text in pointIndicatorTexts) {
                text.text = points.ToString();
            }
        }
    }

    public void ShowStageLevelIndicator(string text1, string text2) {
        if (stageLevelIndicatorPrefab) {
            // Parented straight to the main camera so the banner stays centred on screen.
            StageLevelIndicator newStageLevelIndicator = Instantiate( stageLevelIndicatorPrefab, Camera.main.transform );
            newStageLevelIndicator.transform.localPosition = new Vector3( 0, 0, 10 );
            newStageLevelIndicator.SetText( text1, text2 );
        }
    }
}
