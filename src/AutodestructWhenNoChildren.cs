/*
 * Destroys its own GameObject on the first frame it has no children.
 */
using UnityEngine;

public class AutodestructWhenNoChildren : MonoBehaviour {

    void Update()
    {
        if (transform.childCount == 0)
            Destroy(this.gameObject);
	}
}
