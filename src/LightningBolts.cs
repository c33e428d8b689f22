/*
 * Single-instance manager that spawns lightning bolts between two transforms. It clones a hidden
 * template bolt, scales the copy to the distance between them and rotates it to their angle, with
 * an optional spark effect at the source. Each bolt flickers in a coroutine for a short random
 * time, flipping vertically and sometimes playing a sound, and then destroys itself. RemoveBolts
 * destroys every tracked bolt and spark at once. Bolts are tagged like falling stars, so gameplay
 * code that collects stars also finds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningBolts : MonoBehaviour {
    public static LightningBolts Instance;

    public GameObject boltPrefab;
    public GameObject sourceSparks;

    List<GameObject> bolts;
    List<GameObject> sparks;
    GameObject sourceBolt;

    float boltLength;

	void Awake () {
        if (Instance == null) {
            Instance = this;
        }
        else {
            Destroy(gameObject);
            return;
        }

        bolts = new List<GameObject>();
        sparks = new List<GameObject>();
        sourceBolt = Instantiate(boltPrefab) as GameObject;
        sourceBolt.name = "SourceBolt";
        sourceBolt.transform.parent = transform;
        sourceBolt.transform.localPosition = Vector3.zero;
        sourceBolt.transform.localEulerAngles = Vector3.zero;
        sourceBolt.transform.localScale = Vector3.one;

        UIWidget uiw = sourceBolt.GetComponent<UIWidget>();
        if (uiw != null) {
            boltLength = uiw.localSize.x;
        }
        else {
            // Without a UIWidget, the template is treated as 194 units long.
            boltLength = 194;
        }
        sourceBolt.SetActive(false);   
    }

    public void RemoveBolts() {
        foreach (GameObject bolt in bolts) {
            if (bolt != null) {
                // Destroy only takes effect at the end of the frame, so the object is detached
                // first to leave this hierarchy at once.
                bolt.transform.parent = null;
                Destroy(bolt);
            }
        }
        foreach (GameObject spark in sparks) {
            if (spark != null) {
                spark.transform.parent = null;
                Destroy(spark);
            }
        }
        sparks.Clear();
        bolts.Clear();
    }

    /// <param name="source">Emit the particle spray and start the sound from this transform</param>
    /// <param name="destination">Destination of the lightning and attach sound to this transform</param>
    public void CreateBolt(Transform source, Transform destination) {
        Vector3 offset = source.transform.localPosition - destination.transform.localPosition;
        float distance = offset.magnitude;
        float angle;
        // Atan gives angles from -90 to 90 degrees, so swapping source and destination does not
        // change the angle, and a purely vertical offset gives 90.
        if (offset.x != 0) {
            angle = Mathf.Rad2Deg * Mathf.Atan(offset.y / offset.x);
        } else {
            angle = 90;
        }
        if (sourceBolt == null) {
            return;
        }

        GameObject bolt = NGUITools.AddChild(gameObject, sourceBolt);
        // For example, a distance of 388 with a bolt length of 194 scales the bolt by 2, and the
        // bolt is centred midway between the two points.
        bolt.transform.localScale = Vector3.one * distance / boltLength;
        bolt.transform.localPosition = destination.transform.localPosition + offset / 2;
        bolts.Add(bolt);

        // treat like falling star so vacuum cleaner gets it
        bolt.tag = "LittleStar";
        GamePlayPanel.StarsActive = true;
        
        // some hackery magick to make sure the y isn't flipped
        bolt.transform.localEulerAngles = new Vector3(0, 0, angle);

        // some hackery magick to make sure the spray is going the right direction
        if (sourceSparks != null) {
            GameObject part = Instantiate(sourceSparks) as GameObject;
            NGUITools.SetActive(part, true);
            part.transform.parent = transform;
            part.transform.localScale = Vector3.one;
            part.transform.localPosition = source.transform.position;
            sparks.Add(part);
            part.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        StartCoroutine(flashBolt(bolt));

    }

    IEnumerator flashBolt(GameObject bolt) {
        // Random.Range with integers excludes the upper bound, so the first phase lasts 3 to 7
        // frames, and the total time is 0.25 to 0.5 seconds.
        float frameDelay = UnityEngine.Random.Range(3, 8);
        float totalTime = UnityEngine.Random.Range(0f, .25f) + .25f;
        Vector3 s = bolt.transform.localScale;
        bool activeState = true;
        NGUITools.SetActive(bolt, activeState);
        while (totalTime > 0) {
            while (frameDelay > 0) {
                yield return null;
                // The coroutine stops quietly if the bolt was destroyed in the meantime, for
                // example by RemoveBolts.
                if (bolt == null) yield break;
                frameDelay--;
                totalTime -= Time.deltaTime;
            }
            activeState = !activeState;
            NGUITools.SetActive(bolt, activeState);
            // check to see if flip needed
            if (activeState) {
                // Each time the bolt reappears it is mirrored on y, and one time in four it plays
                // the lightning sound.
                s.y *= -1;
                bolt.transform.localScale = s;
                if (UnityEngine.Random.value < .25f) {
                    AudioManager.PlaySFX(SFX.LIGHTNINGSOUND, 1f, 0f, 1f);
                }
            }
            // The inner loop always leaves frameDelay at 0, so this line resets it to 2, and every
            // phase after the first lasts two frames.
            frameDelay--;
            if (frameDelay < 2) {
                frameDelay = 2;
            }
        }
        NGUITools.SetActive(bolt, false);
        bolts.Remove(bolt);
        bolt.transform.parent = null;
        Destroy(bolt);
    }

    void Update() {
        
    }

}
