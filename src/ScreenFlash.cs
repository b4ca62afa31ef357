/*
 * Shows a full-screen flash that lasts timeToDestroy seconds and runs its follow-ups when it is
 * destroyed. Start parents the flash to the followed camera, or else the main camera, centres it
 * 10 units in front and sizes its sprite to twice Globals.mainCameraWidth and mainCameraHeight.
 * OnDestroy then, in order, sends actionName to actionHolder, spawns the object for the selected
 * character, spawns the listed objects and destroys the listed ones.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectToInstantiate
{
    public GameObject gameObject;
    /// <summary>
    /// A world position, since spawned objects have no parent.
    /// </summary>
    public Vector2 position;
}

public class ScreenFlash : MonoBehaviour
{
    [Header("Main GameObject Settings")]
    public float timeToDestroy = 0.1f;

    [Header("Action Settings")]
    public bool executeActionOnDestroy;
    public GameObject actionHolder;
    public string actionName;

    [Header("Instantiate Player Settings")]
    public bool instantiatePlayerObjetcsOnDestroy;
    public List<ObjectToInstantiate> playerObjectsToInstantiate = new List<ObjectToInstantiate>();

    [Header("Instantiate Settings")]
    public bool instantiateObjectsOnDestroy;
    public List<ObjectToInstantiate> objectsToInstantiate = new List<ObjectToInstantiate>();

    [Header("Destroy Settings")]
    public bool destroyObjectsOnDestroy;
    public List<GameObject> objectsToDestroy = new List<GameObject>();

    SpriteRenderer spriteRenderer;

    void Start()
    {
        if (CameraFollow.instance)
        {
            transform.SetParent(CameraFollow.instance.transform);
        }
        else
        {
            transform.SetParent(Camera.main.transform);
        }

        transform.localPosition = new Vector3(0f, 0f, 10f);

        spriteRenderer = GetComponent<SpriteRenderer>();

        if (spriteRenderer)
        {
            spriteRenderer.size = new Vector2(Globals.mainCameraWidth * 2f, Globals.mainCameraHeight * 2f);
        }

        // This scheduled destroy is what runs OnDestroy. Unity also calls OnDestroy when the scene
        // unloads, so the follow-ups run then too.
        Destroy(gameObject, timeToDestroy);
    }

    private void OnDestroy()
    {
        if (executeActionOnDestroy)
        {
            if (actionHolder && actionName != "")
            {
                // Sent without DontRequireReceiver, so Unity reports an error if no method with
                // that name exists.
                actionHolder.SendMessage(actionName);
            }
        }

        if (instantiatePlayerObjetcsOnDestroy)
        {
            // Globals.selectedChar counts from 1, so character 1 uses entry 0. The list needs an
            // entry for every selectable character, or the index goes out of range.
            if (playerObjectsToInstantiate[Globals.selectedChar - 1].gameObject)
            {
                Instantiate(playerObjectsToInstantiate[Globals.selectedChar - 1].gameObject, playerObjectsToInstantiate[Globals.selectedChar - 1].position, Quaternion.identity);
            }
        }

        if (instantiateObjectsOnDestroy)
        {
            foreach (ObjectToInstantiate objectToInstantiate in objectsToInstantiate)
            {
                if (objectToInstantiate.gameObject)
                {
                    Instantiate(objectToInstantiate.gameObject, objectToInstantiate.position, Quaternion.identity);
                }
            }
        }

        if (destroyObjectsOnDestroy)
        {
            foreach (GameObject objectToDestroy in objectsToDestroy)
            {
                if (objectToDestroy)
                {
                    Destroy(objectToDestroy);
                }
            }
        }
    }
}
