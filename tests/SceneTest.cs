using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the game scene as example/ does, from an empty save, and reads what the scripts print.
/// </summary>
public abstract class SceneTest {
    protected GameManager gm;
    protected PlayerController pc;
    readonly StringWriter said = new StringWriter();

    protected SceneTest() {
        PlayerPrefs.DeleteAll();
        Console.SetOut(said);
    }

    protected void Load(int level = 0, bool play = true) {
        if (level > 0) {
            PlayerPrefs.SetInt("LevelCurrent", level);
        }
        Application.LoadLevel("game");
        Scene.Load();
        gm = Scene.GM.GetComponent<GameManager>();
        pc = Scene.GM.GetComponent<PlayerController>();
        if (play) {
            gm.ChangeState("Play");
        }
    }

    protected string Said() {
        return said.ToString();
    }

    protected void Touch(string name) {
        pc.PTC.gameObject.SendMessage("OnTriggerEnter", GameObject.Find(name).GetComponent<Collider>());
    }

    protected void Leave() {
        pc.PTC.gameObject.SendMessage("OnTriggerExit", null);
    }

    // Attacks once the last attack is over.
    protected void Attack() {
        pc.PlayerAttack();
        Scene.Wait(pc.attacktimer + 0.1f);
    }
}
