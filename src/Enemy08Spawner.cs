/*
 * One-shot trigger: the first "Activator" contact spawns the approach prefab 16 units left of the
 * camera and 4 above it, then removes the spawner so it cannot fire again.
 */
using UnityEngine;

public class Enemy08Spawner : MonoBehaviour
{
    public GameObject enemy08AproachPrefab;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Activator"))
        {
            if (enemy08AproachPrefab)
            {
                Instantiate(enemy08AproachPrefab, CameraFollow.instance.transform.position + (Vector3.left * 16) + (Vector3.up * 4), Quaternion.identity);
            }
            // The spawner is removed even when no prefab is assigned.
            Destroy(gameObject);
        }
    }
}
