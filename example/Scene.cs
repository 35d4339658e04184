// example/ plays the Unity engine's part, which is not rebuilt: this file builds the "game" scene in
// code, as its scene file would hold it, and sends Awake, Start and each frame's Update.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GM carries both GameManager and PlayerController; GM and Player are replaced on every Build and
/// read by the host and the tests.
/// </summary>
public static class Scene {
    /// <summary>
    /// Seconds per frame: Wait(1) runs 50 frames.
    /// </summary>
    const float Step = 0.02f;
    public static GameObject GM, Player;

    static GameObject Obj(string name, string tag, float x, float z) {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    static T Add<T>(string name) where T : Component, new() {
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Hidden(string name, string tag = "Untagged") {
        GameObject g = new GameObject(name) { tag = tag };
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Children follow the cat's position and yaw; Player must be set before this is called.
    /// </summary>
    static Transform Child(string name, float y, float z) {
        Transform t = new GameObject(name).transform;
        t.SetParent(Player.transform);
        t.localPosition = new Vector3(0, y, z);
        return t;
    }

    /// <summary>
    /// Wires every field as a scene file would but sends no message; Load sends Awake and Start
    /// afterwards.
    /// </summary>
    public static void Build() {
        GM = new GameObject("GameManager");
        GameManager gm = GM.AddComponent<GameManager>();
        PlayerController pc = GM.AddComponent<PlayerController>();
        gm.playerInfo.LevelCurrent = 1;

        Player = new GameObject("Cat");
        Player.AddComponent<Animation>();
        Player.AddComponent<Rigidbody>();
        optimizeLOD lod = Player.AddComponent<optimizeLOD>();
        lod.dist = 60;
        lod.iupd = 2;
        lod.on = true;
        pc.player = gm.PL = Player;
        pc.PTC = Child("CatTrigger", 0, 0.5f).gameObject.AddComponent<PlayerTriggerCollider>();
        pc.trJump = Child("trJump", 2, 2);
        pc.trForward = Child("trForward", 0, 1);
        pc.trCenter = Child("trCenter", 0, 0);
        // Odd levels are expected to start the cat at L1TR (the origin) and even ones at L2TR (10,
        // 0, 10).
        pc.L1TR = Obj("L1TR", "Untagged", 0, 0).transform;
        pc.L2TR = Obj("L2TR", "Untagged", 10, 10).transform;

        pc.runSpeed = 4;
        pc.turnSpeed = 2;
        pc.attackSpeed = 6;
        pc.jumpSpeed = 3;
        pc.healthMax = pc.energyMax = pc.foodMax = 100;
        pc.barHealth = Add<Bar>("barHealth");
        pc.barEnergy = Add<Bar>("barEnergy");
        pc.barFood = Add<Bar>("barFood");
        pc.barHealthE = Add<Bar>("barHealthE");
        pc.barEnergyE = Add<Bar>("barEnergyE");
        pc.barFoodE = Add<Bar>("barFoodE");
        pc.barHealthE.pmax = pc.barEnergyE.pmax = pc.barFoodE.pmax = 100;
        pc.counterXP = Add<Text>("counterXP");
        pc.counterLEVEL = Add<Text>("counterLEVEL");
        pc.winXP = Add<Text>("winXP");
        pc.evolveXP = Add<Text>("evolveXP");
        pc.TEXTMISS = Add<Text>("TEXTMISS");
        pc.textmission = Add<Text>("textmission").gameObject;

        gm.screenGame = new GameObject("screenGame");
        gm.screenPause = Hidden("screenPause");
        gm.screenWin = Hidden("screenWin");
        gm.screenLose = Hidden("screenLose");
        // A child named Image, so that screenWin.transform.Find("Image") reaches it; MissionWin
        // expects its sprite to become star3.
        new GameObject("Image").AddComponent<Image>().transform.SetParent(gm.screenWin.transform);
        gm.star = new Sprite[4];
        for (int i = 0; i < 4; i++) {
            gm.star[i] = new Sprite { name = "star" + i };
        }
        pc.btnFood = Hidden("btnFood");
        // Each source's object name is what AudioSource.Play prints after "sound ", and the tests
        // search for those lines.
        foreach (string s in new[] { "soundPunch1", "soundJump", "soundWin", "soundCoin" }) {
            Add<AudioSource>(s);
        }
        Add<GUITexture>("SingleJoyBack");
        new GameObject("GameMenu");
        new GameObject("btnMis");
        Add<TutorSc>("TUTOR1");

        pc.btrash = true;
        for (int i = 1; i <= 3; i++) {
            Obj("TR" + i, "TR", -8 * i, 4);
        }
        // The food template starts hidden, so name and tag lookups, which skip inactive objects,
        // don't count it.
        pc.TRASH = Hidden("TRASH", "food");
        pc.TRASH.AddComponent<Collider>();
        pc.TRASHEMPTY = Hidden("TRASHEMPTY");

        string[] kinds = { "rat", "dog", "bird" };
        // Per kind: 6 rats, 3 dogs and 4 birds, with health 5, 20 and 10 and XP 10, 50 and 20.
        // Positions are x = 4i − 12 and z = 6k + 6, so rat1 stands at (−8, 0, 6), dog1 at (−8, 0,
        // 12) and bird1 at (−8, 0, 18).
        int[] count = { 6, 3, 4 }, health = { 5, 20, 10 }, xp = { 10, 50, 20 };
        for (int k = 0; k < 3; k++) {
            for (int i = 1; i <= count[k]; i++) {
                GameObject a = Obj(kinds[k] + i, kinds[k], 4 * i - 12, 6 * k + 6);
                a.AddComponent<Collider>();
                BotController bot = a.AddComponent<BotController>();
                bot.healthCurrent = health[k];
                bot.xp = xp[k];
            }
        }
        for (int i = 1; i <= 3; i++) {
            // Trees stand at x = 30, 60 and 90, all at z = −5.
            Obj("tree" + i, "gd", 30 * i, -5);
        }
        Obj("car", "car", 0, -20).AddComponent<Collider>();
    }

    // Sends the message to every active object, as the engine does.
    public static void Send(string message) {
        // The array is taken before the loop. An object destroyed by an earlier receiver fails the
        // null check, and one created during the loop waits for the next call.
        foreach (GameObject g in Object.FindObjectsOfType<GameObject>()) {
            if (g != null && g.activeSelf) {
                g.SendMessage(message);
            }
        }
    }

    /// <summary>
    /// All Awake calls run before any Start, across all objects.
    /// </summary>
    public static void Load() {
        Build();
        Send("Awake");
        Send("Start");
    }

    public static void Frame() {
        // With timeScale 0, as after Pause, Update still runs but sees a deltaTime of 0.
        Time.deltaTime = Step * Time.timeScale;
        Send("Update");
    }

    public static void Wait(float seconds) {
        // The count is rounded: Wait(0.2f) runs 10 frames, and a time under half a step runs none.
        for (int i = (int)System.Math.Round(seconds / Step); i > 0; i--) {
            Frame();
        }
    }
}
