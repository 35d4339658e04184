// example/ plays the Unity engine's part, which is not rebuilt: it loads the "game" scene and turns
// the commands read from standard input, one a line, into the calls of the buttons, the joystick and
// the cat's trigger, then prints one status line.
using System;
using System.Globalization;
using UnityEngine;

// Drives the game from standard input: each line is split into a command word and the rest. The
// word picks a GameManager or PlayerController call, or a trigger message to the cat's trigger
// child, and a status line follows. No status line is printed when the command is unknown, fails
// to parse or finds nothing to touch, or when the level has left "game". The last touched collider
// is kept so that "leave" can send the matching OnTriggerExit. A level load destroys every object,
// so a null GM after a command means the scene must be rebuilt, and any level but "game" ends the
// run.
Collider touched = null;
Scene.Load();
string line;
while ((line = Console.ReadLine()) != null) {
    // At most two parts: "joy 0.5 1" gives "joy" and "0.5 1", and the arg is empty when the word
    // stands alone.
    string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) {
        continue;
    }
    string arg = w.Length > 1 ? w[1] : "";
    // Looked up again for every line, since a rebuilt scene holds new components.
    GameManager gm = Scene.GM.GetComponent<GameManager>();
    PlayerController pc = Scene.GM.GetComponent<PlayerController>();
    try {
        switch (w[0]) {
            // Needs two numbers: "joy 1" runs past the array and "joy a b" fails to parse, and
            // both land in the catch below.
            case "joy": string[] xy = arg.Split(' '); gm.SetJoy(new Vector2(F(xy[0]), F(xy[1]))); break;
            case "wait": Scene.Wait(F(arg)); break;
            case "attack": pc.PlayerAttack(); break;
            case "jump": pc.PlayerJump(); break;
            case "eat": pc.PlayerFood(); break;
            case "touch":
                GameObject o = GameObject.Find(arg);
                Collider c = o == null ? null : o.GetComponent<Collider>();
                if (c == null) {
                    Console.WriteLine("nothing to touch named " + arg);
                    continue;
                }
                touched = c;
                pc.PTC.gameObject.SendMessage("OnTriggerEnter", touched);
                break;
            // Before any touch, or after a rebuild, the message carries null.
            case "leave": pc.PTC.gameObject.SendMessage("OnTriggerExit", touched); break;
            case "pause": gm.ChangeState("Pause"); break;
            case "play": gm.ChangeState("Play"); break;
            case "speed": gm.SetPlaySpeed(F(arg)); break;
            case "buy": pc.BuyXP(arg); break;
            case "restart": gm.LevelRestart(); break;
            case "next": gm.LevelNext(); break;
            case "menu": gm.LoadMenu(); break;
            case "levels": gm.LoadMenulLevel(); break;
            case "url": gm.OpenGameURL(arg); break;
            default: Console.WriteLine("unknown command " + w[0]); continue;
        }
    } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
        Console.WriteLine("bad arguments: " + line);
        continue;
    }
    if (Scene.GM == null) {
        if (Application.loadedLevelName != "game") {
            Console.WriteLine("scene " + Application.loadedLevelName + " asked for, param_level " + PlayerPrefs.GetInt("param_level") + ": it is not part of this code");
            return;
        }
        Scene.Load();
        touched = null;
        gm = Scene.GM.GetComponent<GameManager>();
        pc = Scene.GM.GetComponent<PlayerController>();
    }
    Console.WriteLine("level " + gm.playerInfo.LevelCurrent + " " + gm.gameState + " | health " + pc.healthCurrent + " energy " + pc.energyCurrent
        + " food " + pc.foodCurrent + " | XP " + pc.GetXP() + " player level " + pc.GetPLEVEL() + " | rats " + pc.counterRat + " dogs " + pc.counterDog
        + " birds " + pc.counterBird + " eaten " + pc.counterRatEat + " | " + Scene.Player.GetComponent<Animation>().clip + " at " + Scene.Player.transform.position
        + " | btnFood " + On(pc.btnFood) + ", win " + On(gm.screenWin) + ", lose " + On(gm.screenLose));
}

static float F(string s) {
    return float.Parse(s, CultureInfo.InvariantCulture);
}

static string On(GameObject g) {
    return g.activeSelf ? "shown" : "hidden";
}
