/*
 * Holds the game state, the global time scale and the player's saved progress, which it keeps in
 * PlayerPrefs. Start loads the saved data, clears the star count and enters Play. ChangeState, Win
 * and Lose set the state, and every state except Play freezes time by setting Time.timeScale to 0.
 * Each scene-changing method saves first and then sets timeScale back to 1 before loading, because
 * the time scale is global and carries over into the next scene. PlayerController reads and writes
 * playerInfo and JoyPos directly, so both share this data.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public enum GameState {
        Play,
        Pause,
        Win,
        Lose
    }

    [System.Serializable]
    public struct PlayerData {
        public int LevelCurrent;
        public int LevelEnded;
        public int LevelMax;

        public int Score;
        public int Star;

        public int XP;
        public int PLEVEL;
        public int PHEALTH;
        public int PENERGY;
        public int PFOOD;
        public int GAMEMODE;
    }

	public GameObject screenGame;
    public GameObject screenPause;
	public GameObject screenWin;
    public GameObject screenLose;

    /// <summary>
    /// PlayerController runs its per-frame logic only while this is Play, so any other state stops
    /// player input and the win checks.
    /// </summary>
    public GameState gameState;

    public GameObject PL;

    public string gameURL;
    /// <summary>
    /// Set through SetJoy. PlayerController turns the player with x and moves it with y.
    /// </summary>
    public Vector2 JoyPos;
    public PlayerData playerInfo;
    /// <summary>
    /// Indexed by the star count, 0 to 3, so it needs at least four sprites.
    /// </summary>
    public Sprite[] star;
		
	void Start () {
        LoadPlayerData();
        // Star is never loaded from storage, so it starts each scene at zero.
        playerInfo.Star = 0;
        ChangeState("Play");
    }

    public void SetJoy(Vector2 v) {
        JoyPos = v;
    }

	void Update () {
		if (gameState == GameState.Play) {

		}
	}

    public void SetPlaySpeed(float speed) {
        Time.timeScale = speed;
    }

    /// <summary>
    /// The match is case-sensitive. An unknown name such as "pause" only logs a warning and leaves
    /// both gameState and timeScale unchanged.
    /// </summary>
    public void ChangeState(string state) {
        Debug.Log("Switch game state to " + state);
        switch(state) {
            case "Play":
                gameState = GameState.Play;
                Time.timeScale = 1;
                break;

            case "Pause":
                gameState = GameState.Pause;
                Time.timeScale = 0;
                break;

            case "Win":
                gameState = GameState.Win;
                Time.timeScale = 0;
                break;

            case "Lose":
                gameState = GameState.Lose;
                Time.timeScale = 0;
                break;

            default:
                Debug.LogWarning("STATE NOT FOUND!");
                break;
        }
    }

    public void LevelRestart() {
        SavePlayerData();
        Time.timeScale = 1;
        // Win, Lose and Pause leave timeScale at 0, and without this reset the reloaded scene
        // would start frozen.
        Application.LoadLevel("game");
    }

    public void LevelNext() {
        // The first save stores the finished level's data. The second save stores the incremented
        // LevelCurrent, so the reloaded scene's LoadPlayerData picks up the next level. For
        // example, 3 is saved and then 4.
        SavePlayerData();
        playerInfo.LevelCurrent++;
        SavePlayerData();
        Time.timeScale = 1;
        Application.LoadLevel("game");
    }

    public void LoadMenu() {
        // The two menu loaders differ only in the param_level value they write: 0 here and 1 in
        // LoadMenulLevel.
        PlayerPrefs.SetInt("param_level",0);
        SavePlayerData();
        Time.timeScale = 1;
        Application.LoadLevel("menu");
    }

    public void LoadMenulLevel() {
        PlayerPrefs.SetInt("param_level",1);
        SavePlayerData();
        Time.timeScale = 1;
        Application.LoadLevel("menu");
    }

    /// <summary>
    /// Has the same effect as ChangeState("Lose") and also swaps the game screen for the lose
    /// screen. It saves nothing.
    /// </summary>
    public void Lose() {
        gameState = GameState.Lose;
        Time.timeScale = 0;
        Debug.Log("Lose");

        screenGame.SetActive(false);
        screenLose.SetActive(true);
    }

    public void Win() {
        // Every win awards 3 stars. The clamp keeps the value a valid index into star.
        playerInfo.Star = 3;

        gameState = GameState.Win;
        Time.timeScale = 0;
        Debug.Log("Win " + playerInfo.Star + " stars");
        screenGame.SetActive(false);
        screenWin.SetActive(true);

        playerInfo.Star = Mathf.Clamp(playerInfo.Star, 0, 3);
        SetLevelStar(playerInfo.Star);

        // LevelEnded only ever rises. It reaches PlayerPrefs on the next SavePlayerData, which
        // runs in LevelNext, LevelRestart or the menu loaders.
        if (playerInfo.LevelCurrent > playerInfo.LevelEnded) {
            playerInfo.LevelEnded = playerInfo.LevelCurrent;
        }

        // Looks up a child named "Image" under the win screen.
        screenWin.transform.Find("Image").GetComponent<Image>().sprite = star[playerInfo.Star];
    }

    /// <summary>
    /// When a key is missing, LevelCurrent and LevelEnded keep their current values. The other
    /// fields get defaults: Score 0, XP 0, PLEVEL 1, PHEALTH 40, PENERGY 80 and PFOOD 40.
    /// </summary>
    public void LoadPlayerData() {
        if (PlayerPrefs.HasKey("LevelCurrent")) {
            playerInfo.LevelCurrent = PlayerPrefs.GetInt("LevelCurrent");
        }

        if (PlayerPrefs.HasKey("LevelEnded")) {
            playerInfo.LevelEnded = PlayerPrefs.GetInt("LevelEnded");
        }

        if (PlayerPrefs.HasKey("Score")) {
            playerInfo.Score = PlayerPrefs.GetInt("Score");
        } else {
            playerInfo.Score = 0;
        }

        if (PlayerPrefs.HasKey("XP")) {
            playerInfo.XP = PlayerPrefs.GetInt("XP");
        } else {
            playerInfo.XP = 0;
        }
        if (PlayerPrefs.HasKey("PLEVEL")) {
            playerInfo.PLEVEL = PlayerPrefs.GetInt("PLEVEL");
        } else {
            playerInfo.PLEVEL = 1;
        }
        if (PlayerPrefs.HasKey("PHEALTH")) {
            playerInfo.PHEALTH = PlayerPrefs.GetInt("PHEALTH");
        } else {
            playerInfo.PHEALTH = 40;
        }
        if (PlayerPrefs.HasKey("PENERGY")) {
            playerInfo.PENERGY = PlayerPrefs.GetInt("PENERGY");
        } else {
            playerInfo.PENERGY = 80;
        }
        if (PlayerPrefs.HasKey("PFOOD")) {
            playerInfo.PFOOD = PlayerPrefs.GetInt("PFOOD");
        } else {
            playerInfo.PFOOD = 40;
        }
    }

    /// <summary>
    /// Raises low stats before writing them, so health and food are stored as at least 25 and
    /// energy as at least 50. The raised values also stay in playerInfo. For example, a PENERGY of
    /// 30 becomes 50 in both places.
    /// </summary>
    private void SavePlayerData() {
        PlayerPrefs.SetInt("LevelCurrent", playerInfo.LevelCurrent);
        PlayerPrefs.SetInt("LevelEnded", playerInfo.LevelEnded);
        PlayerPrefs.SetInt("Score", playerInfo.Score);
        if (playerInfo.PHEALTH < 25) { playerInfo.PHEALTH = 25; }
        PlayerPrefs.SetInt("PHEALTH", playerInfo.PHEALTH);
        if (playerInfo.PENERGY < 50) { playerInfo.PENERGY = 50; }
        PlayerPrefs.SetInt("PENERGY", playerInfo.PENERGY);
        if (playerInfo.PFOOD < 25) { playerInfo.PFOOD = 25; }
        PlayerPrefs.SetInt("PFOOD", playerInfo.PFOOD);
        PlayerPrefs.SetInt("XP", playerInfo.XP);
        PlayerPrefs.SetInt("PLEVEL", playerInfo.PLEVEL);
        Debug.Log("L" + playerInfo.PLEVEL + " XP" + playerInfo.XP + "  H" + playerInfo.PHEALTH + " E"+ playerInfo.PENERGY + " F" + playerInfo.PFOOD);
    }
    
    /// <summary>
    /// Reads the stars for the current level from the key "lvl" followed by the level number, and
    /// returns 0 if nothing is stored.
    /// </summary>
    private int GetLevelStar() {
        int stars = 0;

        string key = "lvl" + playerInfo.LevelCurrent.ToString();

        if (PlayerPrefs.HasKey(key)) {
            stars = PlayerPrefs.GetInt(key);
        }

        return stars;
    }

    /// <summary>
    /// Keeps the best result per level. With 2 stored, a 3 overwrites it, while a 1 against a
    /// stored 3 changes nothing. A level with no key is written unconditionally.
    /// </summary>
    private void SetLevelStar(int stars) {
        int stars_old = 0;

        string key = "lvl" + playerInfo.LevelCurrent.ToString();

        if (PlayerPrefs.HasKey(key)) {
            stars_old = PlayerPrefs.GetInt(key);
            if (stars_old < stars) {
                PlayerPrefs.SetInt(key, stars);
                Debug.Log("saved stars: ");
                Debug.Log(stars);
            }
        } else {
            PlayerPrefs.SetInt(key, stars);
            Debug.Log("saved stars: ");
            Debug.Log(stars);
        }
    }

    public void OpenGameURL(string sURL) {
        Application.OpenURL(sURL);
    }

}
