/*
 * Builds a fresh scene with Load in each test and drives GameManager and PlayerController directly
 * or through the Touch, Attack and Leave helpers. Time is stepped with Scene.Frame and Scene.Wait.
 * The tests then check counters, bars, tags, animation clips and the lines the stubs print, read
 * back through Said. Vectors are compared through ToString, whose one-decimal format absorbs float
 * rounding.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of shared/JOBS.md, in its order.
/// </summary>
public class JobTests : SceneTest {

    [Fact]
    public void StateAndSpeed() {
        Load();
        gm.ChangeState("Pause");
        Assert.Equal(GameManager.GameState.Pause, gm.gameState);
        Assert.Equal(0, Time.timeScale);
        gm.ChangeState("Play");
        Assert.Equal(1, Time.timeScale);
        gm.ChangeState("Win");
        Assert.Equal(GameManager.GameState.Win, gm.gameState);
        gm.ChangeState("Lose");
        Assert.Equal(GameManager.GameState.Lose, gm.gameState);
        Assert.Equal(0, Time.timeScale);
        gm.ChangeState("Fly");
        Assert.Equal(GameManager.GameState.Lose, gm.gameState);
        Assert.Contains("STATE NOT FOUND!", Said());
        gm.SetPlaySpeed(2.5f);
        Assert.Equal(2.5f, Time.timeScale);
    }

    [Fact]
    public void LevelOneSetUp() {
        // The hidden TRASH template escapes the tag lookup. Each of the three TR spots is expected
        // to leave at most one full or empty trash, and an empty one is found by the name the
        // stub's Instantiate gives a copy.
        Load(play: false);
        Assert.Equal(GameManager.GameState.Pause, gm.gameState);
        Assert.Equal(new[] { 40, 80, 40, 0 }, new[] { pc.barHealth.pcur, pc.barEnergy.pcur, pc.barFood.pcur, pc.GetXP() });
        Assert.Empty(GameObject.FindGameObjectsWithTag("TR"));
        int full = GameObject.FindGameObjectsWithTag("food").Length;
        int empty = System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), g => g.name == "TRASHEMPTY(Clone)").Length;
        Assert.True(full + empty <= 3);
    }

    [Fact]
    public void JoystickMovesTurnsAndAnimates() {
        Load();
        // With energy 80 the expected runSpeed is 80 / 17 + 4 ≈ 8.7, so 50 frames forward should
        // end near z = 8.7, inside 7 to 9.
        gm.SetJoy(new Vector2(0, 1));
        Scene.Wait(1);
        float z = Scene.Player.transform.position.z;
        Assert.InRange(z, 7, 9);
        Assert.Equal("A_run", Scene.Player.GetComponent<Animation>().clip);
        Assert.Equal(0.1f, GameObject.Find("SingleJoyBack").GetComponent<GUITexture>().color.a);
        Assert.Equal(pc.energyCurrent / 17f + 4, pc.runSpeed);
        // Backward input moves at half runSpeed with the walk clip: at about 8.7 that is about
        // 4.35 back in one second.
        gm.SetJoy(new Vector2(0, -1));
        Scene.Wait(1);
        Assert.InRange(Scene.Player.transform.position.z, z - pc.runSpeed / 2 - 0.1f, z - pc.runSpeed / 2 + 0.1f);
        Assert.Equal("A_walk", Scene.Player.GetComponent<Animation>().clip);
        gm.SetJoy(new Vector2(1, 0));
        Scene.Wait(1);
        Assert.NotEqual(0, Scene.Player.transform.forward.x);
        gm.SetJoy(new Vector2(0, 0));
        Scene.Wait(0.1f);
        Assert.Equal("A_idle", Scene.Player.GetComponent<Animation>().clip);
        Assert.Equal(0, GameObject.Find("SingleJoyBack").GetComponent<GUITexture>().color.a);
    }

    [Fact]
    public void AttackHitsOnceAndLunges() {
        Load();
        // Two attacks and a jump come in the same frame. The dog's health falling from 20 to 15
        // shows a single 5-point hit, and the missing jump sound shows the jump was refused.
        Touch("dog1");
        BotController dog = GameObject.Find("dog1").GetComponent<BotController>();
        pc.PlayerAttack();
        pc.PlayerAttack();
        pc.PlayerJump();
        Scene.Frame();
        Assert.Equal(15, dog.healthCurrent);
        Assert.Contains("sound soundPunch1", Said());
        Assert.DoesNotContain("soundJump", Said());
        Assert.Equal("A_punch_R", Scene.Player.GetComponent<Animation>().clip);
        // The lunge runs along forward, (0, 0, 1) for a cat not yet turned, so the velocity is
        // expected at (0.0, 0.0, 6.0).
        Assert.Equal((Scene.Player.transform.forward * pc.attackSpeed).ToString(), Scene.Player.GetComponent<Rigidbody>().velocity.ToString());
        Assert.InRange(pc.energyCurrent, 79, 81);
        // Once the attack timer has run out, an attack at zero energy must leave energy at 0.
        Scene.Wait(pc.attacktimer);
        pc.energyCurrent = 0;
        pc.PlayerAttack();
        Assert.Equal(0, pc.energyCurrent);
    }

    [Fact]
    public void KilledRatIsCountedOnceAndStaysAsFood() {
        Load();
        // rat1 has 5 health, so the first hit ends it. BotController then retags it foodr and
        // skips it, so the second Attack adds neither a kill nor XP.
        Touch("rat1");
        Attack();
        Attack();
        Assert.Equal(new[] { 1, 10 }, new[] { pc.counterRat, pc.GetXP() });
        Assert.Equal("foodr", GameObject.Find("rat1").tag);
    }

    [Theory]
    [InlineData("dog1", 4, 50)]
    [InlineData("bird1", 2, 20)]
    public void KilledDogOrBirdIsCountedAndRemoved(string name, int hits, int xp) {
        Load();
        Touch(name);
        for (int i = 0; i < hits; i++) {
            Attack();
        }
        Assert.Equal(new[] { 1, xp }, new[] { pc.counterDog + pc.counterBird, pc.GetXP() });
        Assert.Null(GameObject.Find(name));
    }

    [Fact]
    public void EatingADeadRat() {
        Load();
        Touch("rat1");
        Attack();
        // Leave and touch again so the trigger meets rat1 under its new foodr tag; only then is
        // the food button expected.
        Leave();
        Touch("rat1");
        Scene.Frame();
        Assert.True(pc.btnFood.activeSelf);
        pc.PlayerFood();
        int energy = pc.energyCurrent;
        Scene.Frame();
        // Eating is expected to add 5 health (40 to 45), 10 food (40 to 50) and 5 or 6 energy, and
        // to remove the body.
        Assert.Equal(new[] { 45, 50, 1 }, new[] { pc.healthCurrent, pc.foodCurrent, pc.counterRatEat });
        Assert.InRange(pc.energyCurrent, energy + 5, energy + 6);
        Assert.Null(GameObject.Find("rat1"));
        Assert.False(pc.btnFood.activeSelf);
    }

    [Fact]
    public void JumpGivesOneImpulseTowardTrJump() {
        Load();
        pc.PlayerJump();
        Scene.Frame();
        Assert.Contains("sound soundJump", Said());
        Assert.Equal("A_jump_all", Scene.Player.GetComponent<Animation>().clip);
        Rigidbody body = Scene.Player.GetComponent<Rigidbody>();
        // trJump sits at local (0, 2, 2) from the unturned cat at the origin, so the impulse is
        // (0, 2, 2) × 3 = (0, 6, 6).
        Assert.Equal(((pc.trJump.position - Scene.Player.transform.position) * pc.jumpSpeed).ToString(), body.velocity.ToString());
        body.velocity = new Vector3();
        Scene.Wait(0.5f);
        Assert.Equal(new Vector3().ToString(), body.velocity.ToString());
        Scene.Wait(0.4f);
        Assert.Equal(0, pc.jumpf);
        Assert.False(pc.inair);
    }

    [Fact]
    public void SurvivalTick() {
        Load();
        // 6.1 s is 305 frames, expected to hold one tick: energy 150 is cut to energyMax 100, food
        // drops from 40 to 39 and health stays while food lasts.
        pc.energyCurrent = 150;
        Scene.Wait(6.1f);
        Assert.Equal(new[] { 40, 100, 39 }, new[] { pc.healthCurrent, pc.energyCurrent, pc.foodCurrent });
        Assert.Equal(39, pc.barFood.pcur);
        pc.foodCurrent = 1;
        Scene.Wait(6.1f);
        Assert.Equal(new[] { 39, 0 }, new[] { pc.healthCurrent, pc.foodCurrent });
        pc.SetXP(42);
        Scene.Frame();
        Assert.Equal("42", pc.counterXP.text);
        Assert.Equal("1", pc.counterLEVEL.text);
    }

    [Fact]
    public void LevelUpOnceAtEachThreshold() {
        Load();
        pc.SetXP(300);
        Scene.Frame();
        Assert.Equal(1, pc.GetPLEVEL());
        pc.SetXP(2001);
        Scene.Wait(0.2f);
        Assert.Equal(6, pc.GetPLEVEL());
        Assert.Contains("sound soundCoin", Said());
        pc.SetXP(35);
        pc.UpdateXP();
        Assert.Equal(3, pc.GetPLEVEL());
    }

    [Fact]
    public void CarKills() {
        Load();
        Touch("car");
        Scene.Frame();
        // Touching the car is expected to set health and the three stored stats to 25 and to end
        // in the Lose state.
        Assert.Equal(new[] { 25, 25, 25, 25 }, new[] { pc.healthCurrent, gm.playerInfo.PHEALTH, gm.playerInfo.PENERGY, gm.playerInfo.PFOOD });
        Assert.True(gm.screenLose.activeSelf);
        Assert.Equal(GameManager.GameState.Lose, gm.gameState);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void MissionWin() {
        Load();
        // Level 1 asks for 2 killed rats. With 70 XP the win is expected to show the star3 sprite
        // and save 3 stars under lvl1.
        pc.SetXP(70);
        pc.counterRat = 2;
        Scene.Frame();
        Assert.Equal(GameManager.GameState.Win, gm.gameState);
        Assert.Equal(new[] { 40, 80, 40 }, new[] { pc.barHealthE.pcur, pc.barEnergyE.pcur, pc.barFoodE.pcur });
        Assert.Equal("XP 70", pc.winXP.text);
        Assert.Equal("XP 70", pc.evolveXP.text);
        Assert.Contains("sound soundWin", Said());
        Assert.Null(GameObject.Find("GameMenu"));
        Assert.True(gm.screenWin.activeSelf);
        Assert.Equal("star3", gm.screenWin.transform.Find("Image").GetComponent<Image>().sprite.name);
        Assert.Equal(1, gm.playerInfo.LevelEnded);
        Assert.Equal(3, PlayerPrefs.GetInt("lvl1"));
    }

    [Fact]
    public void EvolveShop() {
        Load();
        pc.SetXP(170);
        // The three purchases together are expected to cost all 170 XP and to raise each E bar by
        // 5.
        pc.BuyXP("health");
        pc.BuyXP("energy");
        pc.BuyXP("food");
        Assert.Equal(new[] { 5, 5, 5 }, new[] { pc.barHealthE.pcur, pc.barEnergyE.pcur, pc.barFoodE.pcur });
        Assert.Equal(new[] { 5, 5, 5 }, new[] { gm.playerInfo.PHEALTH, gm.playerInfo.PENERGY, gm.playerInfo.PFOOD });
        Assert.Equal("XP 0", pc.evolveXP.text);
    }

    [Fact]
    public void NextLevelIsSavedAndReloaded() {
        Load();
        pc.SetXP(30);
        // LevelNext destroys the scene, so GM compares equal to null, and asks for "game" again;
        // Load rebuilds it at level 2 with the XP carried over.
        gm.LevelNext();
        Assert.True(Scene.GM == null);
        Assert.Equal("game", Application.loadedLevelName);
        Load();
        Assert.Equal(2, gm.playerInfo.LevelCurrent);
        Assert.Equal(30, pc.GetXP());
        gm.LevelRestart();
        Load();
        Assert.Equal(2, gm.playerInfo.LevelCurrent);
        gm.LoadMenu();
        Assert.Equal(new[] { "menu", "0" }, new[] { Application.loadedLevelName, PlayerPrefs.GetInt("param_level").ToString() });
        Load();
        gm.LoadMenulLevel();
        Assert.Equal(1, PlayerPrefs.GetInt("param_level"));
    }

    [Fact]
    public void TriggerKeepsAndClears() {
        Load();
        Touch("dog1");
        Assert.Equal("dog", pc.PTC.coltag);
        Assert.Equal(GameObject.Find("dog1"), pc.PTC.colobj);
        Leave();
        Assert.Equal("null", pc.PTC.coltag);
        Assert.Null(pc.PTC.colobj);
    }

    [Fact]
    public void TutorialPanelWaitsSlidesAndGoes() {
        Load();
        Transform tutor = GameObject.Find("TUTOR1").transform;
        // The panel is expected to wait 6 s at y = 0 and then rise about 230 a second, reaching
        // about 460 after 2 s; 2.1 s later it is gone.
        Scene.Wait(6);
        Assert.Equal(0, tutor.localPosition.y);
        Scene.Wait(2);
        Assert.InRange(tutor.localPosition.y, 2 * 230 - 10, 2 * 230 + 10);
        Scene.Wait(2.1f);
        Assert.Null(GameObject.Find("TUTOR1"));
    }

    [Fact]
    public void DistanceCulling() {
        Load();
        GameObject[] trees = GameObject.FindGameObjectsWithTag("gd");
        GameObject[] rats = GameObject.FindGameObjectsWithTag("rat");
        // dog1 is killed first, so culling is checked after an object of the scene has been
        // destroyed.
        Touch("dog1");
        for (int i = 0; i < 4; i++) {
            Attack();
        }
        Scene.Wait(0.2f);
        // Seen from the cat at the origin, the trees are about 30.4, 60.2 and 90.1 away.
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(trees, g => g.activeSelf));
        Assert.All(rats, g => Assert.True(g.activeSelf));
        Scene.Player.transform.position = new Vector3(0, 0, -40);
        Scene.Wait(0.2f);
        Assert.True(trees[0].activeSelf);
        Assert.All(rats, g => Assert.False(g.activeSelf));

        // A scene without birds or trees when the optimizer wakes still culls the rest.
        Application.LoadLevel("game");
        // Built by hand so that birds and trees can be removed before Awake; Start is not sent
        // here.
        Scene.Build();
        foreach (string tag in new[] { "bird", "gd" }) {
            foreach (GameObject g in GameObject.FindGameObjectsWithTag(tag)) {
                Object.Destroy(g);
            }
        }
        Scene.Send("Awake");
        GameObject[] dogs = GameObject.FindGameObjectsWithTag("dog");
        Scene.Player.transform.position = new Vector3(0, 0, -40);
        Scene.Wait(0.2f);
        Assert.All(dogs, g => Assert.False(g.activeSelf));
    }

    [Fact]
    public void OpenUrl() {
        Load();
        gm.OpenGameURL("https://example.com/cat");
        Assert.Contains("open URL https://example.com/cat", Said());
    }
}
