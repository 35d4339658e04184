using UnityEngine;

/// <summary>
/// A bar of the HUD: keeps pcur within 0..pmax and draws the fill by scaling along x.
/// </summary>
public class Bar : MonoBehaviour {
    public int pmax;
    public int pcur;

    public void SetMax(int m) {
        pmax = m;
    }

    public void SetCurrent(int c) {
        pcur = Mathf.Clamp(c, 0, pmax);
        transform.localScale = new Vector3((float)pcur / pmax, 1, 1);
    }
}
