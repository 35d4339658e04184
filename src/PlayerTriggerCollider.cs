/*
 * Keeps the object and tag of the most recently entered trigger, which PlayerController's attacks
 * and eating act on. Touching a "car" sets the player's health to 0, so the next Update ends in a
 * loss. Any exit clears both fields.
 */
using UnityEngine;

public class PlayerTriggerCollider : MonoBehaviour {
    public string coltag;
    public GameObject colobj;

    void OnTriggerEnter(Collider col) {
        if (col.gameObject != null) {      
            colobj = col.gameObject;
            coltag = col.gameObject.tag;
            if (coltag == "car") {
                GameObject.Find("GameManager").GetComponent<PlayerController>().healthCurrent = 0;
            }
        } else {
            coltag = "null";
        }
    }

    void OnTriggerExit(Collider col) {
        colobj = null;
        coltag = "null";
    }
}
