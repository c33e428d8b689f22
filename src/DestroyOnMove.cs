/*
 * Each frame, explodes any collider on targetLayerMask that lies within a tiny radius of this
 * object. Explosion tracking is switched off around the check. The count passed to each explosion
 * starts at 4 and rises by one per hit.
 */
using UnityEngine;

public class DestroyOnMove : MonoBehaviour {
    public LayerMask targetLayerMask;

    private int explodeCount;

	// Use this for initialization
	void Start () {
        explodeCount = 3;
	}
	
	// Update is called once per frame
	void Update () {
	    Vector3 pos = transform.position;
        CBDManager.DontTrackExplosion = true;
        Collider2D hit = Physics2D.OverlapCircle(pos, 0.025f, targetLayerMask);
        if (hit != null) {
            explodeCount += 1;
            TouchManager.ExplodeObject(hit.gameObject, explodeCount, false);
        }
        CBDManager.DontTrackExplosion = false;
	}
}
