/*
 * Checks the rules the jobs rest on: each level's mission text, start point and win counts, and
 * the shop's charges. It also checks the stored defaults, how saves are clamped and revived, and
 * food under attack. Stored() reads back the saved fields of playerInfo that the tests compare.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest {

    [Theory]
    [InlineData(1, "", 2, 0, 0, 0)]
    [InlineData(2, "KILL 3 BIRDS", 0, 0, 3, 0)]
    [InlineData(3, "KILL 1 DOG AND 2 BIRDS", 0, 1, 2, 0)]
    [InlineData(4, "KILL 2 DOG, 4 BIRDS\nAND EAT 6 RATS", 6, 2, 4, 6)]
    [InlineData(5, "KILL 10 BIRDS\nAND EAT 10 RATS", 10, 0, 10, 0)]
    [InlineData(6, "KILL 5 DOGS AND 20 BIRDS", 0, 5, 20, 0)]
    [InlineData(7, "EAT 30 RATS AND KILL 20 BIRDS", 30, 0, 20, 0)]
    [InlineData(8, "EAT 30 RATS AND KILL 10 DOGS", 30, 10, 0, 0)]
    [InlineData(9, "KILL 20 BIRDS, 20 DOGS AND 20 RATS", 20, 20, 20, 0)]
    [InlineData(10, "YOU MUST SURVIVE!", 100, 0, 0, 0)]
    public void EachLevelHasItsMissionAndIsWonByItsOwnCounts(int level, string text, int rats, int dogs, int birds, int eaten) {
        Load(level);
        Assert.Equal(text, pc.textmission.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(level == 1 ? "KILL AND EAT 2 RATS\nrats give you health and energy" : text, pc.TEXTMISS.text);
        Assert.Equal((level % 2 == 1 ? pc.L1TR : pc.L2TR).position.ToString(), Scene.Player.transform.position.ToString());
        Assert.Equal(level == 1, GameObject.Find("TUTOR1") != null);
        Assert.Equal(level != 10, GameObject.Find("btnMis") != null);
        int[] need = { rats, dogs, birds, eaten };
        // For each needed count in turn, the loop lowers it by one and expects no win, skipping
        // counts of zero. The last pass, i == 4, keeps every count exact and expects the win. Row
        // 3 thus tries (0, 0, 2, 0) and (0, 1, 1, 0), then wins with (0, 1, 2, 0).
        for (int i = 0; i <= need.Length; i++) {
            int[] counts = (int[])need.Clone();
            if (i < need.Length) {
                if (counts[i] == 0) continue;
                counts[i]--;
            }
            pc.counterRat = counts[0];
            pc.counterDog = counts[1];
            pc.counterBird = counts[2];
            pc.counterRatEat = counts[3];
            Scene.Frame();
            Assert.Equal(i == need.Length, gm.gameState == GameManager.GameState.Win);
        }
    }

    [Fact]
    public void BuyChargesNothingWithTooLittleXPOrAFullBar() {
        Load();
        // Health is not bought with 49 XP. One energy buy costs 20 (49 to 29) and stops the bar at
        // 100, and a second buy on the full bar charges nothing.
        pc.SetXP(49);
        pc.BuyXP("health");
        pc.barEnergyE.SetCurrent(98);
        pc.BuyXP("energy");
        pc.BuyXP("energy");
        Assert.Equal(new[] { 29, 0, 100 }, new[] { pc.GetXP(), pc.barHealthE.pcur, pc.barEnergyE.pcur });
        Assert.Equal("XP 29", pc.evolveXP.text);
    }

    [Fact]
    public void FirstRunDefaultsAndStoredValues() {
        Load();
        Assert.Equal(new[] { 1, 0, 0, 1, 40, 80, 40 }, Stored());
        foreach (string key in new[] { "LevelCurrent", "LevelEnded", "Score", "XP", "PLEVEL", "PHEALTH", "PENERGY", "PFOOD" }) {
            // Each key is set to its name's length, such as LevelCurrent 12 and PFOOD 5, so the
            // reload shows that every field is read from its own key.
            PlayerPrefs.SetInt(key, key.Length);
        }
        Load();
        Assert.Equal(new[] { 12, 5, 2, 6, 7, 7, 5 }, Stored());
        Assert.Equal(10, gm.playerInfo.LevelEnded);
    }

    int[] Stored() {
        GameManager.PlayerData p = gm.playerInfo;
        return new[] { p.LevelCurrent, p.Score, p.XP, p.PLEVEL, p.PHEALTH, p.PENERGY, p.PFOOD };
    }

    [Fact]
    public void SaveRaisesLowStatsAndKeepsHigherStars() {
        Load();
        PlayerPrefs.SetInt("lvl1", 4);
        pc.counterRat = 2;
        // The 4 stars already in lvl1 are expected to survive this win, and saving is expected to
        // raise stats of 10 to 25, 50 and 25.
        Scene.Frame();
        gm.playerInfo.PHEALTH = gm.playerInfo.PENERGY = gm.playerInfo.PFOOD = 10;
        gm.LevelRestart();
        Assert.Equal(new[] { 25, 50, 25 }, new[] { PlayerPrefs.GetInt("PHEALTH"), PlayerPrefs.GetInt("PENERGY"), PlayerPrefs.GetInt("PFOOD") });
        Assert.Equal(new[] { 25, 50, 25 }, new[] { gm.playerInfo.PHEALTH, gm.playerInfo.PENERGY, gm.playerInfo.PFOOD });
        Assert.Equal(4, PlayerPrefs.GetInt("lvl1"));
    }

    [Theory]
    [InlineData(3, 2)]
    [InlineData(1, 1)]
    public void DeadSaveIsRevivedAtAPlayerLevelLess(int saved, int revived) {
        // A save with 0 health is revived at 25 across the three stats with one player level less,
        // but not below 1: 3 gives 2 and 1 stays 1. Only Awake is sent.
        PlayerPrefs.SetInt("PHEALTH", 0);
        PlayerPrefs.SetInt("PLEVEL", saved);
        Application.LoadLevel("game");
        Scene.Build();
        Scene.Send("Awake");
        pc = Scene.GM.GetComponent<PlayerController>();
        Assert.Equal(new[] { 25, 25, 25, revived }, new[] { pc.healthCurrent, pc.energyCurrent, pc.foodCurrent, pc.GetPLEVEL() });
    }

    [Fact]
    public void AttackOnFoodHarmsNothingAndTheFoodIsEaten() {
        Load();
        // A copy of the food template, renamed fish, is touched: the attack is expected to land no
        // punch, and eating it counts no rat.
        Object.Instantiate(pc.TRASH, new Vector3(), new Quaternion()).name = "fish";
        Touch("fish");
        pc.PlayerAttack();
        Assert.DoesNotContain("soundPunch1", Said());
        Scene.Wait(pc.attacktimer);
        Assert.True(pc.btnFood.activeSelf);
        pc.PlayerFood();
        Scene.Frame();
        Assert.Equal(new[] { 45, 50, 0 }, new[] { pc.healthCurrent, pc.foodCurrent, pc.counterRatEat });
        Assert.Null(GameObject.Find("fish"));
    }

    [Fact]
    public void NoEatingWhileTheFoodButtonIsHidden() {
        Load();
        pc.PlayerFood();
        Assert.Equal(0, pc.eatf);
    }
}
