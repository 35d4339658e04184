/*
 * Drives the player character each frame while GameManager is in Play. It reads the joystick,
 * turns and moves the player, runs timed jump, eat and attack actions, drains food over time,
 * refreshes the bars and counters, and checks each level's win goal. Awake loads the saved stats,
 * fills the bars, sets the mission text and spawn point, and can scatter trash. The countdowns
 * jumpf, eatf and attackf act as locks: while any of them is above zero, no new action starts.
 * PlayerTriggerCollider reports the object in front of the player, and attacking and eating act on
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public GameObject player;
    public float runSpeed;
    public float turnSpeed;
    public float attackSpeed;
    public float jumpSpeed;
    public Transform trJump;
    public Transform trForward;
    public Transform trCenter;

    public int healthMax;
    public int healthCurrent;
    public int energyMax;
    public int energyCurrent;
    public int foodMax;
    public int foodCurrent;

    public Bar barHealth;
    public Bar barEnergy;
    public Bar barFood;

    public Bar barHealthE;
    public Bar barEnergyE;
    public Bar barFoodE;

    public Text counterXP;
    public Text counterLEVEL;

    public Text winXP;
    public Text evolveXP;

    /// <summary>
    /// PLEVEL as loaded, taken before Awake raises it to at least 1.
    /// </summary>
    public int PPL;

    public float jumptimer;
    /// <summary>
    /// Seconds left of the current jump, where 0 means no jump. eatf and attackf work the same way.
    /// </summary>
    public float jumpf;
    /// <summary>
    /// Marks that the jump impulse was already applied, so a jump pushes only once.
    /// </summary>
    public bool inair;

    public float eattimer;
    public float eatf;

    public float attacktimer;
    public float attackf;

    public PlayerTriggerCollider PTC;
    public GameObject btnFood;

    /// <summary>
    /// Compared against the per-level goals in Update. This class itself only increments
    /// counterRatEat.
    /// </summary>
    public int counterDog;
    public int counterRat;
    public int counterRatEat;
    public int counterCat;
    public int counterBird;

    private Animation anim;
    public int animstate;//0-idle,1-run,2-jump,3-eat,4-attack,5-run back

    public Text TEXTMISS;
    public Transform L1TR;
    public Transform L2TR;

    private GameManager gm;

    /// <summary>
    /// Seconds gathered toward the next food drain tick.
    /// </summary>
    private float t;

    /// <summary>
    /// How many of the five XP thresholds in Update have already been passed in this scene.
    /// </summary>
    private int lvl;

    public GameObject TRASH;
    public GameObject TRASHEMPTY;
    /// <summary>
    /// When true, Awake replaces every object tagged "TR" with a random trash piece or with
    /// nothing.
    /// </summary>
    public bool btrash;

    private int tutortextcount;
    public GameObject textmission;

    /// <summary>
    /// Looks the object up by name on every call, and that object needs an AudioSource.
    /// </summary>
    public void SoundPlay(string s) {
        GameObject.Find(s).GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Spends XP to raise one end-of-level bar by 5 and copies the result into PlayerData, so the
    /// next save keeps it. Nothing is bought if XP is short or the bar already equals its max. For
    /// example, with 70 XP, "energy" leaves 50 XP. An unknown string buys nothing but still
    /// refreshes the XP text.
    /// </summary>
    public void BuyXP(string s) {
        if (s=="health") {//50
            if ((gm.playerInfo.XP >= 50) && (barHealthE.pcur != barHealthE.pmax)) {
                gm.playerInfo.XP -= 50;
                barHealthE.SetCurrent(barHealthE.pcur + 5);
                gm.playerInfo.PHEALTH = barHealthE.pcur;
            }
        } else
        if (s=="energy") {//20
            if ((gm.playerInfo.XP >= 20) && (barEnergyE.pcur != barEnergyE.pmax)) {
                gm.playerInfo.XP -= 20;
                barEnergyE.SetCurrent(barEnergyE.pcur + 5);
                gm.playerInfo.PENERGY = barEnergyE.pcur;
            }
        } else
        if (s=="food") {//100
            if ((gm.playerInfo.XP >= 100) && (barFoodE.pcur != barFoodE.pmax)) {
                gm.playerInfo.XP -= 100;
                barFoodE.SetCurrent(barFoodE.pcur + 5);
                gm.playerInfo.PFOOD = barFoodE.pcur;
            }
        }

        evolveXP.text = "XP " + gm.playerInfo.XP.ToString();
    }

    void Awake()
    {
        // GameManager must be on the same GameObject. PlayerTriggerCollider also finds this
        // component on the object named "GameManager".
        gm = GetComponent<GameManager>();
        anim = player.GetComponent<Animation>();
        animstate = 0;

        jumptimer = 0.8f;
        eattimer = 1.0f;
        attacktimer = 0.5f;

        barHealth.SetMax(healthMax);
        barEnergy.SetMax(energyMax);
        barFood.SetMax(foodMax);

        // Loads the data here because every Awake runs before any Start, so GameManager.Start has
        // not loaded it yet.
        gm.LoadPlayerData();

        healthCurrent = gm.playerInfo.PHEALTH;
        energyCurrent = gm.playerInfo.PENERGY;
        foodCurrent = gm.playerInfo.PFOOD;
        // XP always starts at zero, so XP counts only what is earned in the current level.
        gm.playerInfo.XP = 0;
        PPL = gm.playerInfo.PLEVEL;

        if (gm.playerInfo.PLEVEL <= 1) {
            gm.playerInfo.PLEVEL = 1;
        }

        // Stored health at or below zero resets health, energy and food to 25 and lowers PLEVEL by
        // one, to no less than 1. For example, PLEVEL 3 becomes 2.
        if ( healthCurrent <= 0 ) {
            gm.playerInfo.PHEALTH = 25;
            gm.playerInfo.PENERGY = 25;
            gm.playerInfo.PFOOD = 25;
            healthCurrent = gm.playerInfo.PHEALTH;
            energyCurrent = gm.playerInfo.PENERGY;
            foodCurrent = gm.playerInfo.PFOOD;
            gm.playerInfo.PLEVEL--;
            if (gm.playerInfo.PLEVEL <= 1) {
                gm.playerInfo.PLEVEL = 1;
            }
        }

        barHealth.SetCurrent(healthCurrent);
        barEnergy.SetCurrent(energyCurrent);
        barFood.SetCurrent(foodCurrent);

        gm.playerInfo.XP = 0;

        Debug.Log("L" + gm.playerInfo.PLEVEL + " XP" + gm.playerInfo.XP +"  H" + gm.playerInfo.PHEALTH + " E" + gm.playerInfo.PENERGY + " F" + gm.playerInfo.PFOOD);

        // Sets the goal text for levels 1 to 10. Any other level leaves the text as it is.
        if (gm.playerInfo.LevelCurrent == 1) {
            textmission.GetComponent<Text>().text = "";
        } else 
        if (gm.playerInfo.LevelCurrent == 2) {            
            textmission.GetComponent<Text>().text = "KILL 3 BIRDS";
        } else 
        if (gm.playerInfo.LevelCurrent == 3) {
            textmission.GetComponent<Text>().text = "KILL 1 DOG AND 2 BIRDS";
        } else 
        if (gm.playerInfo.LevelCurrent == 4) {            
            textmission.GetComponent<Text>().text = "KILL 2 DOG, 4 BIRDS\nAND EAT 6 RATS";
        } else 
        if (gm.playerInfo.LevelCurrent == 5) {            
            textmission.GetComponent<Text>().text = "KILL 10 BIRDS\nAND EAT 10 RATS";
        } else 
        if (gm.playerInfo.LevelCurrent == 6) {            
            textmission.GetComponent<Text>().text = "KILL 5 DOGS AND 20 BIRDS";
        } else 
        if (gm.playerInfo.LevelCurrent == 7) {            
            textmission.GetComponent<Text>().text = "EAT 30 RATS AND KILL 20 BIRDS";
        } else 
        if (gm.playerInfo.LevelCurrent == 8) {            
            textmission.GetComponent<Text>().text = "EAT 30 RATS AND KILL 10 DOGS";
        } else 
        if (gm.playerInfo.LevelCurrent == 9) {
            textmission.GetComponent<Text>().text = "KILL 20 BIRDS, 20 DOGS AND 20 RATS";
        } else 
        if (gm.playerInfo.LevelCurrent == 10) {
            textmission.GetComponent<Text>().text = "YOU MUST SURVIVE!";
            GameObject.Find("btnMis").SetActive(false);
        }

        TEXTMISS.text = textmission.GetComponent<Text>().text;
        Debug.Log(gm.playerInfo.LevelCurrent);

        // Odd levels start at L1TR and even levels at L2TR. For example, level 3 uses L1TR.
        if (gm.playerInfo.LevelCurrent % 2 == 1) {
            player.transform.position = L1TR.transform.position;
        } else {
            player.transform.position = L2TR.transform.position;
        }

        // Only level 1 keeps the TUTOR1 object, and it replaces the mission text with the tutorial
        // goal.
        if (gm.playerInfo.LevelCurrent!=1) {
            Destroy(GameObject.Find("TUTOR1"));
        } else {
            TEXTMISS.text = "KILL AND EAT 2 RATS\nrats give you health and energy";
            tutortextcount = 1;
        }

        // Random.Range(1,5) returns 1 to 4. A 2 places full trash and a 3 places empty trash, each
        // with a one-in-four chance, one unit above the spot. The spot itself is destroyed in
        // every case.
        GameObject[] trashSpots = GameObject.FindGameObjectsWithTag("TR");
        if (btrash) {
            for (int i=0;i<trashSpots.Length;i++) {
                Vector3 v = trashSpots[i].transform.position+new Vector3(0,1,0);
                Destroy(trashSpots[i]);
                int roll = UnityEngine.Random.Range(1,5);
                if (roll == 2) {
                    Instantiate(TRASH,v,new Quaternion());
                } else if (roll == 3) {
                    Instantiate(TRASHEMPTY,v,new Quaternion());
                }
            }
        }

    }

    void Start()
    {
        // Level 1 asks for Pause, which sets timeScale to 0.
        if (gm.playerInfo.LevelCurrent == 1) {
            gm.ChangeState("Pause");
        }

        Debug.Log(gm.playerInfo.XP);
    }

    public int GetXP() {
        return gm.playerInfo.XP;
    }

    public void SetXP(int x) {
        gm.playerInfo.XP = x;
    }

    public int GetPLEVEL() {
        return gm.playerInfo.PLEVEL;
    }

    public void SetPLEVEL(int x) {
        gm.playerInfo.PLEVEL = x;
    }

    /// <summary>
    /// Derives PLEVEL by integer division, so 57 XP gives level 5.
    /// </summary>
    public void UpdateXP() {
        SetPLEVEL(GetXP() / 10);
    }

    /// <summary>
    /// When no action is running and y is near zero, a sideways push of 0.6 or more selects the
    /// walk animation and anything weaker selects idle. The turn is applied per frame and is not
    /// scaled by Time.deltaTime.
    /// </summary>
    public void RotatePlayer() 
    {
        if ((jumpf == 0) && (eatf == 0) && (attackf == 0) && (Mathf.Abs(gm.JoyPos.y) < 0.1f )) {
            if (Mathf.Abs(gm.JoyPos.x) < 0.6f) {
                animstate = 0;
            } else {
                animstate = 5;
            }
        }
        player.transform.Rotate(new Vector3(0, gm.JoyPos.x * turnSpeed * 2, 0));
    }

    /// <summary>
    /// Forward speed scales with y. For y of 0 or below, the player moves at half scale with the
    /// walk animation. For example, y = 0.5 moves runSpeed*dt*0.5, and y = -0.5 moves
    /// runSpeed*dt*-0.25.
    /// </summary>
    public void MovePlayer() 
    {
        if ((jumpf == 0) && (eatf == 0) && (attackf == 0)) {
            if (gm.JoyPos.y > 0.2f) {
                animstate = 1;
            }

            if (gm.JoyPos.y > 0) {
                player.transform.Translate((transform.forward) * runSpeed * Time.deltaTime * (gm.JoyPos.y));
            } else if (gm.JoyPos.y < 0.2f) {
                animstate = 5;
                player.transform.Translate((transform.forward) * runSpeed * Time.deltaTime * (gm.JoyPos.y/2));
            }
        }
    }

    /// <summary>
    /// Random.Range(1,6) returns 1 to 5, so each attack has a one-in-five chance to cost one
    /// energy, which never drops below zero. A dog, rat or bird in front loses 5 health, and the
    /// player dashes forward at attackSpeed.
    /// </summary>
    public void PlayerAttack() {
        if ((jumpf == 0) && (eatf == 0) && (attackf == 0)) {
            if (UnityEngine.Random.Range(1,6) == 2) {
                energyCurrent --;
            }

            if (energyCurrent < 0) {
                energyCurrent = 0;
            }

            attackf = attacktimer;
            Debug.Log(PTC.coltag + attackf);
            // attackf was just set to attacktimer, 0.5, so this test passes on the attack frame.
            if ((attackf > 0.2)&&(PTC.coltag=="dog")) {   
                if (PTC.colobj != null) {
                    PTC.colobj.GetComponent<BotController>().healthCurrent -= 5;
                }
                SoundPlay("soundPunch1");
            }

            if ((attackf > 0.2)&&(PTC.coltag=="rat")) {
                if (PTC.colobj != null) {
                    PTC.colobj.GetComponent<BotController>().healthCurrent -= 5;
                }
                SoundPlay("soundPunch1");
            }

            if ((attackf > 0.2)&&(PTC.coltag=="bird")) {
                if (PTC.colobj != null) {
                    PTC.colobj.GetComponent<BotController>().healthCurrent -= 5;
                }
                SoundPlay("soundPunch1");
            }

            animstate = 4;

            player.GetComponent<Rigidbody>().velocity = player.transform.forward * attackSpeed;
        }
    }

    /// <summary>
    /// The food button is shown only while CatEvents sees food in front. This only starts the eat
    /// timer, and CatEvents does the eating.
    /// </summary>
    public void PlayerFood() {
        if (btnFood.activeSelf) {
            if ((jumpf == 0) && (eatf == 0) && (attackf == 0)) {   
                animstate = 3;
                eatf = eattimer;
            }
        }
    }

    public void PlayerJump() 
    {
        if ((jumpf == 0) && (eatf == 0) && (attackf == 0)) {   
            animstate = 2;
            SoundPlay("soundJump");
            jumpf = jumptimer;
        }
    }

    /// <summary>
    /// For "food" or "foodr" it shows the eat button. While the eat timer is above 0.2 it consumes
    /// the item: +5 health, +5 energy, +10 food. Then it destroys the item and hides the button.
    /// "foodr" also counts an eaten rat. Because eatf starts at 1.0, the item is eaten on the next
    /// frame. Only energy is capped later, in Update. Any other tag hides the button.
    /// </summary>
    public void CatEvents() {
        if (PTC.coltag == "food") {
            if (PTC.colobj != null) {
                btnFood.SetActive(true);
                if (eatf > 0.2f) {
                    healthCurrent += 5;
                    energyCurrent += 5;
                    foodCurrent += 10;
                    Destroy(PTC.colobj);
                    btnFood.SetActive(false);
                }
            }
        } else
        if (PTC.coltag == "foodr") {
            if (PTC.colobj != null) {
                btnFood.SetActive(true);
                if (eatf > 0.2f) {
                    counterRatEat ++;
                    healthCurrent += 5;
                    energyCurrent += 5;
                    foodCurrent += 10;
                    Destroy(PTC.colobj);
                    btnFood.SetActive(false);
                }
            }
        } else {
            btnFood.SetActive(false);
        }
    }

    /// <summary>
    /// The first frame after a jump starts, inair is false, so the player gets one velocity push
    /// toward trJump. When the jump timer runs out, inair resets. While the attack timer runs, the
    /// punch animation is forced. All three timers stop at zero.
    /// </summary>
    public void AnimUpdate()
    {
        jumpf -= Time.deltaTime;
        if (jumpf < 0) {
            inair = false;
            jumpf = 0;
        }
        if ((!inair) && (jumpf > 0)) {
            inair = true;
            player.GetComponent<Rigidbody>().velocity = (trJump.position - player.transform.position) * jumpSpeed;

        }

        eatf -= Time.deltaTime;
        if (eatf < 0) {
            eatf = 0;
        }

        attackf -= Time.deltaTime;
        if (attackf < 0) {
            attackf = 0;
        } else {
            animstate = 4;
        }

        if(animstate==0) {
            anim.CrossFade("A_idle");
        } else
        if(animstate==1) {
            anim.CrossFade("A_run");
        } else  if(animstate==2) {
            anim.CrossFade("A_jump_all");
        } else  if(animstate==3) {
            anim.CrossFade("A_eat");
        } else  if(animstate==4) {
            anim.CrossFade("A_punch_R");
        } else  if(animstate==5) {
            anim.CrossFade("A_walk");
        }
    }

    /// <summary>
    /// Copies the live bar values into the end-of-level bars and into PlayerData so a later save
    /// keeps them. gm.Win then leaves Play, so Update stops calling this.
    /// </summary>
    public void WINWIN() {
        barHealthE.SetCurrent(barHealth.pcur);
        barEnergyE.SetCurrent(barEnergy.pcur);
        barFoodE.SetCurrent(barFood.pcur);
        gm.playerInfo.PHEALTH = barHealth.pcur;
        gm.playerInfo.PENERGY = barEnergy.pcur;
        gm.playerInfo.PFOOD = barFood.pcur;
        gm.playerInfo.XP = GetXP();

        SoundPlay("soundWin");
        GameObject.Find("GameMenu").SetActive(false);

        winXP.text = "XP " + GetXP().ToString();
        evolveXP.text = "XP " + GetXP().ToString();
        gm.playerInfo.XP = GetXP();

        gm.Win();
    }

    /// <summary>
    /// Does nothing outside Play, so pausing, winning or losing freezes the player, the food drain
    /// and the goal checks.
    /// </summary>
    void Update()
    {
        if (gm.gameState == GameManager.GameState.Play) { 
            // Each of 300, 600, 1000, 1500 and 2000 XP raises PLEVEL once, and lvl moves at most
            // one step per frame. A jump to 650 XP levels up in two frames: lvl 0 to 1, then 1 to
            // 2.
            if (lvl==0) {
                if (gm.playerInfo.XP>300) {
                    lvl++;
                    gm.playerInfo.PLEVEL++;
                    SoundPlay("soundCoin");
                }
            } else
            if (lvl==1) {
                if (gm.playerInfo.XP>600) {
                    lvl++;
                    gm.playerInfo.PLEVEL++;
                    SoundPlay("soundCoin");
                }
            } else
            if (lvl==2) {
                if (gm.playerInfo.XP>1000) {
                    lvl++;
                    gm.playerInfo.PLEVEL++;
                    SoundPlay("soundCoin");
                }
            } else
            if (lvl==3) {
                if (gm.playerInfo.XP>1500) {
                    lvl++;
                    gm.playerInfo.PLEVEL++;
                    SoundPlay("soundCoin");
                }
            } else
            if (lvl==4) {
                if (gm.playerInfo.XP>2000) {
                    lvl++;
                    gm.playerInfo.PLEVEL++;
                    SoundPlay("soundCoin");
                }
            }

            // Every 6 seconds of scaled time, food drops by 1. Once food is at 0, health drops
            // instead. Starting at 40 food, the player begins losing health after about 240
            // seconds.
            t += Time.deltaTime;

            if (t > 6) {
                t = 0;
                foodCurrent--;
                if (foodCurrent <= 0) {
                    healthCurrent--;
                    foodCurrent = 0;
                }
            }

            barHealth.SetCurrent(healthCurrent);
            barEnergy.SetCurrent(energyCurrent);
            barFood.SetCurrent(foodCurrent);

            counterXP.text = gm.playerInfo.XP.ToString();
            counterLEVEL.text = gm.playerInfo.PLEVEL.ToString();

            // The joystick background is drawn faintly only while there is input.
            if ((gm.JoyPos.x == 0)&&(gm.JoyPos.y==0)) {
                GameObject.Find("SingleJoyBack").GetComponent<GUITexture>().color = new Color(1,1,1,0);
            } else {
                GameObject.Find("SingleJoyBack").GetComponent<GUITexture>().color = new Color(1,1,1,0.1f);
            }
            AnimUpdate();
            CatEvents();

            if (gm.JoyPos.x < 0) {
                RotatePlayer();
            } else if (gm.JoyPos.x > 0) {
                RotatePlayer();
            }
            if ((gm.JoyPos.y > 0.1f) || (gm.JoyPos.y < 0.2f)) {
                MovePlayer();
            }

            if ((gm.JoyPos.y == 0) && (gm.JoyPos.x == 0) && (eatf == 0) && (jumpf == 0)) {
                animstate = 0;
            }

            // Speed follows energy: 80 energy gives about 8.7, and 0 energy gives 4.
            runSpeed = (energyCurrent / 17f)+4;

            // Random.Range(0,300) returns 0 to 299, so energy has a one-in-300 chance per frame to
            // gain 1. It is then capped at energyMax.
            if (UnityEngine.Random.Range(0,300) == 123) {
                energyCurrent ++;
            }

            if (energyCurrent > energyMax) {
                energyCurrent = energyMax;
            }

            // On death, the stored and live stats are set to 25 before Lose freezes the game.
            if (healthCurrent <= 0) {
                gm.playerInfo.PHEALTH = 25;
                gm.playerInfo.PENERGY = 25;
                gm.playerInfo.PFOOD = 25;
                healthCurrent = 25;
                foodCurrent = 25;
                energyCurrent = 25;

                gm.Lose();
            }

            // Checked every frame against the current level's counters. Level 4 needs both
            // counterRat and counterRatEat at 6 or more.
            if ((gm.playerInfo.LevelCurrent == 1)&&(counterRat>=2)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 2)&&(counterBird>=3)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 3)&&(counterBird>=2)&&(counterDog>=1)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 4)&&(counterDog>=2)&&(counterBird>=4)&&(counterRat>=6)&&(counterRatEat>=6)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 5)&&(counterBird>=10)&&(counterRat>=10)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 6)&&(counterDog>=5)&&(counterBird>=20)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 7)&&(counterBird>=20)&&(counterRat>=30)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 8)&&(counterDog>=10)&&(counterRat>=30)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 9)&&(counterDog>=20)&&(counterBird>=20)&&(counterRat>=20)) {
                WINWIN();
            } else
            if ((gm.playerInfo.LevelCurrent == 10)&&(counterRat>=100)) {
                WINWIN();
            }
        }
    }

}
