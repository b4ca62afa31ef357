/*
 * Reacts when a collider with the configured tag enters this trigger. It instantiates a prefab,
 * either at this object's position or at a fixed spawnPosition, and can point CameraFollow at this
 * spot. It can also destroy the other object, mark the level completed and show the mission
 * summary, then destroy itself. Start can swap this object's sprite to match the selected
 * character.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnObjectOnTriggerEnter : MonoBehaviour
{
  public List<Sprite> playerSprites = new List<Sprite>();
  public string tagToTrigger;
  public bool setCameraFollowTargetPosition;
  [Header("Spawn Settings")]
  public GameObject objectToSpawnPrefab;
  public bool useTransformPosition;
  public Vector3 spawnPosition;
  [Header("Sprite Settings")]
  public bool setSpriteDependingOnSelectedChar;
  [Header("Post-Spawn Settings")]
  public bool destroyThisObjectOnSpawn = true;
  public bool destroyCollisionGameObjectOnSpawn;
  public bool showMissionSummary;

  private void Start()
  {
    if (!this.setSpriteDependingOnSelectedChar)
      return;
    SpriteRenderer spriteRenderer = this.GetComponent<SpriteRenderer>();
    // selectedChar is read as 1-based, so character 2 uses playerSprites[1]. An empty slot keeps
    // the current sprite.
    if (!spriteRenderer || !this.playerSprites[Globals.selectedChar - 1])
      return;
    spriteRenderer.sprite = this.playerSprites[Globals.selectedChar - 1];
  }

  private void OnTriggerEnter2D(Collider2D collision)
  {
    if (!collision.CompareTag(this.tagToTrigger))
      return;
    if (this.objectToSpawnPrefab)
    {
      Object.Instantiate((Object) this.objectToSpawnPrefab, this.useTransformPosition ? this.transform.position : this.spawnPosition, Quaternion.identity);
      if (this.setCameraFollowTargetPosition && CameraFollow.instance)
      {
        // The camera targets this object's position even when the spawn used spawnPosition.
        CameraFollow.instance.targetPosition = this.transform.position;
        CameraFollow.instance.targetTransform = null;
      }
    }
    else
      Debug.Log("objectToSpawnPrefab is null");
    // This runs even when no prefab is set.
    if (this.destroyCollisionGameObjectOnSpawn)
      Object.Destroy(collision.gameObject);
    if (this.showMissionSummary)
    {
      GameController.levelCompleted = true;
      if (GameController.instance)
        GameController.instance.ShowMissionSummary(1f);
      if (HudController.instance)
        HudController.instance.isHidden = true;
    }
    if (!this.destroyThisObjectOnSpawn)
      return;
    Object.Destroy(this.gameObject);
  }
}
