/*
 * Its Destroy method removes the GameObject this component sits on.
 */
using UnityEngine;

public class DestroyAnimation : MonoBehaviour {
	
    void Destroy()
    {
        Destroy(this.gameObject);
    }
}
