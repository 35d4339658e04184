using UnityEngine;

/// <summary>
/// A rat, dog or bird: once its health is gone it counts its kill on the PlayerController and gives
/// its XP; a dead rat stays as "foodr" food, dogs and birds are removed.
/// </summary>
public class BotController : MonoBehaviour {
    public int healthCurrent;
    public int xp;

    void Update () {
        if ((healthCurrent <= 0) && (gameObject.tag != "foodr")) {
            PlayerController pc = GameObject.Find("GameManager").GetComponent<PlayerController>();
            if (gameObject.tag == "rat") {
                pc.counterRat++;
                gameObject.tag = "foodr";
            } else {
                if (gameObject.tag == "dog") {
                    pc.counterDog++;
                } else if (gameObject.tag == "bird") {
                    pc.counterBird++;
                }
                Destroy(gameObject);
            }
            pc.SetXP(pc.GetXP() + xp);
        }
    }
}
