/*
 * Turns tagged objects on or off by their distance from this object and spreads the work across
 * frames: each Update checks iupd entries per list, in turn. The lists are gathered once in Awake,
 * and FindGameObjectsWithTag finds only active objects, so objects spawned or inactive at that
 * time are never managed. "gd" objects stay active within dist, and animals only within dist/1.5.
 * For example, with dist 30, animals switch off beyond 20.
 */
using UnityEngine;

public class optimizeLOD : MonoBehaviour {
    public float dist;
    public int iupd;
    public bool on;

    private int gdIndex,ratIndex,dogIndex,birdIndex;
    private GameObject[] gdObjects,dogs,rats,birds;

    void Awake() {
        gdObjects = GameObject.FindGameObjectsWithTag("gd");
        rats = GameObject.FindGameObjectsWithTag("rat");
        dogs = GameObject.FindGameObjectsWithTag("dog");
        birds = GameObject.FindGameObjectsWithTag("bird");
        Debug.Log(rats.Length);
        Debug.Log(birds.Length);
        Debug.Log(dogs.Length);
    }

	void Update () {
        if (on) {
            // Each pass advances every index before checking it. With 4 rats and iupd 2, one frame
            // checks rats 1 and 2, and the next checks 3 and 0.
            for (int i=0;i<iupd;i++) {
                // gdObjects entries are not null-checked, unlike the animal lists, so destroyed
                // "gd" objects must not occur; an empty list is skipped.
                gdIndex++;if (gdIndex>=gdObjects.Length) gdIndex=0;
                if (gdObjects.Length>0) {
                    if (Vector3.Distance(gdObjects[gdIndex].transform.position,this.transform.position)<dist) {
                        gdObjects[gdIndex].SetActive(true);
                    } else {
                        gdObjects[gdIndex].SetActive(false);
                    }
                }

                ratIndex++;if (ratIndex>=rats.Length) ratIndex=0;
                // The null test skips animals destroyed after Awake, since Unity's == treats a
                // destroyed object as null.
                if (rats.Length>0 && rats[ratIndex]!=null) {
                    if (Vector3.Distance(rats[ratIndex].transform.position,this.transform.position)<dist/1.5f) {
                        rats[ratIndex].SetActive(true);
                    } else {
                        rats[ratIndex].SetActive(false);
                    }
                }

                dogIndex++; if (dogIndex>=dogs.Length) dogIndex=0;
                if (dogs.Length>0 && dogs[dogIndex]!=null) {
                    if (Vector3.Distance(dogs[dogIndex].transform.position,this.transform.position)<dist/1.5f) {
                        dogs[dogIndex].SetActive(true);
                    } else {
                        dogs[dogIndex].SetActive(false);
                    }
                }

                birdIndex++; if (birdIndex>=birds.Length) birdIndex=0;
                if (birds.Length>0 && birds[birdIndex]!=null) {
                    if (Vector3.Distance(birds[birdIndex].transform.position,this.transform.position)<dist/1.5f) {
                        birds[birdIndex].SetActive(true);
                    } else {
                        birds[birdIndex].SetActive(false);
                    }
                }
                
            }
        }
	}
}
