/*
 * When an object tagged Player enters its trigger, it spawns the falling-platform prefab, if set,
 * at its position and destroys itself.
 */
using UnityEngine;

public class UnstablePlatform : MonoBehaviour {

    public GameObject unstablePlatformFallingPrefab;

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Player")) {
            if (unstablePlatformFallingPrefab) {
                Instantiate(unstablePlatformFallingPrefab, transform.position, Quaternion.identity);
            }
            Destroy(gameObject);
        }
    }
}
