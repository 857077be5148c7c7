/*
 * Runs the boss encounter as an EndEvent. TriggerEvent switches CombatController into boss mode,
 * sets every enemy's health to 1 and shows a warning. Update then runs two timed phases on one
 * timer. The first is a warning that plays boss music and keeps the spawn point on the player. The
 * second is an intro countdown on bossScreen, after which the boss, its recharger and the
 * boundaries are placed at the player once. The boss reports its death through ReportBossKilled,
 * and EventResolved returns that result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BossSpawn : EndEvent
{
	[Header("Boss Mode")]
	public float bossWarningTime;
	private float bossTimer;
	public GameObject uiBossWarning;

    public AudioSource bossIntroMusic;

    public GameObject bossRecharger;


    public float bossIntroTime;

    public Boundary[] bossBoundary;

    public GameObject bossScreen;

    bool bossSpawned;

    public Text bossText;

    public float bossBoundarySize;
    float bossBoundarySizeSqr;

    public Transform bossTransform;

    public GameObject bossDeathScreen;

    public bool bossWarning;


    private bool bossDead;

    public void ReportBossKilled()
    {
        bossDead = true;
    }
    
   
	public override bool EventResolved()
    {
        
            return bossDead;
        
    }

	public override bool EventTriggered()
    {
        return CombatController.combatcontroller.bossMode;
    }

	public override void TriggerEvent()
	{
        // Guarded by bossMode, so triggering twice does not restart the warning.
        if(!CombatController.combatcontroller.bossMode)
        {
            CombatController.combatcontroller.bossMode = true;

            uiBossWarning.SetActive(true);
            bossWarning = true;

            List<BaseEnemy> bossList = EnemyController.control.EnemyRawList();

            foreach(BaseEnemy be in bossList)
            {
                be.health = 1;
            }
        }
	}

    void Start()
    {
        bossBoundarySizeSqr = Mathf.Pow(bossBoundarySize,2);

        CombatController.combatcontroller.bossDeathScreen = bossDeathScreen;
    }

    void Update()
    {
        if(CombatController.combatcontroller.bossMode)
        {
            BossMode();
        }
    }


    void BossMode()
    {
        if (bossWarning)
        {
            if(!AudioController.music.isBossModePlaying())
            {
                AudioController.music.StartBossMode();
            }
            bossTimer += Time.deltaTime;

            //make sure boss will spawn where the player is.
            bossTransform.position = SetStaticShipObject.shipTransformCache.position;
            
            if (bossTimer > bossWarningTime)
            {
                bossWarning = false;
                // The same timer is reused for the intro: bossWarningTime is overwritten with
                // bossIntroTime, and the else branch counts against it from here on.
                bossWarningTime = bossIntroTime;
                bossTimer = 0;

                bossScreen.SetActive(true);
                uiBossWarning.SetActive(false);
                // Fuel is refilled to the ship's full value before the fight.
                ShipController.control.gameFuel = ShipController.control.ShipFuel();
                AudioController.music.StopBossModeAudio();
            }
        }
        else
        {


            //iterate the timer
            if (bossTimer < bossWarningTime)
            {
                bossTimer += Time.deltaTime;
                // Shows the seconds left. Convert.ToInt32 rounds to the nearest whole number, so
                // 3.6 s left shows 4.
                bossText.text = Convert.ToInt32(bossWarningTime - bossTimer).ToString();

                //make sure boss will spawn where the player is.
                bossTransform.position = SetStaticShipObject.shipTransformCache.position;
            }



            //when the timer is up and the boss isnt spawned, spawn him and move him to the player.
            //also move the boundary to the player and set it to active
            if (bossTimer > bossWarningTime)
            {
                if (bossScreen.activeInHierarchy)
                {
                    bossScreen.SetActive(false);
                }

                // This check follows the countdown in the same frame, so the spawn happens on the
                // frame the countdown ends. bossSpawned makes it happen only once.
                if (!bossSpawned)
                {
                    AudioController.music.StartBossModeAudio();
                    bossSpawned = true;
                    bossTransform.position = SetStaticShipObject.shipTransformCache.position;
                    // Links the boss back to this object, so its death can call ReportBossKilled.
                    bossTransform.GetComponentInChildren<BossScript>().reportDeathTo = this;
                    bossTransform.gameObject.SetActive(true);

                    bossRecharger.SetActive(true);
                    bossRecharger.transform.position = bossTransform.position + StarMaths.randomPointInsideCircleMinDistance(2, bossBoundarySize - 10);

                    foreach (Boundary bb in bossBoundary)
                    {
                        bb.transform.position = bossTransform.position;
                        // The boundary's x and y scale become bossBoundarySize and z is kept. The
                        // mesh is shown, but the Boundary component is disabled.
                        bb.transform.localScale = new Vector3(bossBoundarySize, bossBoundarySize, bb.transform.localScale.z);

                        bb.GetComponent<MeshRenderer>().enabled = true;
                        bb.enabled = false;
                    }
                    
                }
            }
        } 
    }
}
