using UnityEngine;

/// <summary>
/// Turns nearby tagged objects on and far ones off, checking iupd items per list each frame in
/// round-robin order.
/// </summary>
public class optimizeLOD : MonoBehaviour {
    public float dist;
    public int iupd;
    public bool on;

    private int x,a,b,c;
    private GameObject[] g,gd,gr,gb;

    void Awake() {
        // Lists are taken once in Awake; objects spawned later are never managed, and inactive
        // objects are not found.
        g = GameObject.FindGameObjectsWithTag("gd");
        gr = GameObject.FindGameObjectsWithTag("rat");
        gd = GameObject.FindGameObjectsWithTag("dog");
        gb = GameObject.FindGameObjectsWithTag("bird");
        Debug.Log(gr.Length);
        Debug.Log(gb.Length);
        Debug.Log(gd.Length);
    }

	void Update () {
        if (on) {
            for (int i=0;i<iupd;i++) {
                // g entries are not null-checked, unlike the animal lists, so destroyed "gd"
                // objects must not occur; an empty list is skipped.
                x++;if (x>=g.Length) x=0;
                if (g.Length>0) {
                    if (Vector3.Distance(g[x].transform.position,this.transform.position)<dist) {
                        g[x].SetActive(true);
                    } else {
                        g[x].SetActive(false);
                    }
                }

                a++;if (a>=gr.Length) a=0;
                if (gr.Length>0 && gr[a]!=null) {
                    // Animals use a shorter radius, dist/1.5: with dist 60 they show within 40.
                    if (Vector3.Distance(gr[a].transform.position,this.transform.position)<dist/1.5f) {
                        gr[a].SetActive(true);
                    } else {
                        gr[a].SetActive(false);
                    }
                }

                b++; if (b>=gd.Length) b=0;
                if (gd.Length>0 && gd[b]!=null) {
                    if (Vector3.Distance(gd[b].transform.position,this.transform.position)<dist/1.5f) {
                        gd[b].SetActive(true);
                    } else {
                        gd[b].SetActive(false);
                    }
                }

                c++; if (c>=gb.Length) c=0;
                if (gb.Length>0 && gb[c]!=null) {
                    if (Vector3.Distance(gb[c].transform.position,this.transform.position)<dist/1.5f) {
                        gb[c].SetActive(true);
                    } else {
                        gb[c].SetActive(false);
                    }
                }
                
            }
        }
	}
}
