/*
 * Drives a boss fight over numbered areas. Each physics tick it checks health, and once both boss
 * and player stand in numbered areas it starts one attack, then waits until IsNotAttacking clears
 * isAttacking. Ordinary turns are charges chosen from tables of reachable areas, with a periodic
 * bounce. Dropping to half health triggers a timed mix of bounces and charges; dropping to quarter
 * health triggers a walk to a fixed spot and a super spell. Each of these then repeats on a timer.
 * Every step is chained with Invoke, which is why Die cancels them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class DeerBoss : BossController
{
    #region Variables

    /// <summary>
    /// Holds the Bounce hang time read in Awake, so PickAPattern can restore it after HandleComp
    /// shortens it.
    /// </summary>
    private float OldHangTime = 3;

    public int special;

    public int BounceFrequency = 4;



    /// <summary>
    /// Counts charges since the last bounce. With BounceFrequency 4, charges at counts 1, 2 and 3
    /// run; at 4 a bounce happens and the count resets to 1.
    /// </summary>
    public int CurrentChargeCount = 1;

    public int StuckDelay = 3; // Stunned after attacking

    public int MaxShadowSpeed = 2000;

    public int percentageOfRandomness = 10;

    /// <summary>
    /// One-shot latches, so each health threshold triggers its special attack only once; later
    /// repeats come from the timers.
    /// </summary>
    private bool firstHalf = true;

    private bool firstQuarter = true;




    public float chargeTime = 15f;





    /// <summary>
    /// Delays before the super and combination attacks are rearmed, counted from when each is
    /// scheduled.
    /// </summary>
    private float superTimer = 20;

    private float compTimer = 20;
    private AnimatorControllerBasic AnimControl;
    private string currentDirection;

    public GameObject GameVictoryMessage;

    public GameObject BossExit;





    public bool walking;

    private Vector2 currentPos;
    private int newDest;

    Dictionary<int, HashSet<int>> SimpleDictionary;
    Dictionary<int, List<int>> AltDictionary;
    Dictionary<int, List<int>> CompDictionary;

    private Queue<Vector2> attackPoints;
    #endregion

    private bool superTime;
    private bool compTime;
    public List<Collider2D> QuadsList;
    public List<Vector2> Corners;
    private PlayerController p;
    private Transform target;





    /// <summary>
    /// Instead of destroying the object, defeat shows the victory message and unlocks the exit
    /// door; pending attack steps are cancelled.
    /// </summary>
    public override void Die()
    {
        state = MobController.State.Dead;
        // CancelInvoke drops every pending step of this component, so no queued bounce, charge or
        // timer fires after defeat.
        CancelInvoke();
        GameVictoryMessage.SetActive(true);
        BossExit.GetComponent<Doorway>().UnlockDoor();
    }

    protected override void Start()
    {
        base.Start();
        CheckPlayer();
    }

    private void CheckPlayer()
    {
        // Searches the root objects of the scene named PlayerScene for the first one with a
        // PlayerController.
        if(player == null)
        {
            Scene playerScene = SceneManager.GetSceneByName("PlayerScene");
            GameObject[] gob = playerScene.GetRootGameObjects();
            for(int i =0; i< gob.Length; i++)
            {
                if(gob[i].GetComponent<PlayerController>())
                {
                    player = gob[i];
                    break;
                }
            }

        }
        if(player == null)
        {
            Debug.LogWarning("Player not found");
        }
    }
    protected override void Awake()
    {
        navi = GetComponent<NavMeshAgent2D>();
        // Caches agent speed for ResetSpeed and sets the health thresholds; HPMax 100 gives 50 and
        // 25.
        speedOG = navi.speed;
        accelerationOG = navi.acceleration;
        quarterHealth = HPMax / 4f;
        halfHealth = HPMax / 2f;


        CheckPlayer();
        
        // p and target are read by every attack choice, so the player must be found here.
        p = player.GetComponent<PlayerController>();
        target =p.transform;
       
        AnimControl = GetComponent<AnimatorControllerBasic>();
        currentDirection = "SR";

        colUpdater = gameObject.AddComponent<ColliderUpdater>();
        colUpdater.Refresh();
        OldHangTime = GetComponent<Bounce>().HangTime;

        SetUpSimpleDictionaries();
    }

    private void FixedUpdate()
    {
        colUpdater.Refresh();
        if (!AnimControl.IsNull() && !currentDirection.Equals(AnimControl.GetDirection()))
        {
            currentDirection = AnimControl.GetDirection();
        }

        // A defeated boss picks no more patterns.
        if (isDead) return;

        // Crossing half health queues the combination attack for the next attack start.
        if(firstHalf)
        {
            if(HP <= halfHealth)
            {
                compTime = true;
                firstHalf = false;
            }
        }

        if (firstQuarter)
        {
            if(HP <= quarterHealth)
            {
                superTime = true;
                firstQuarter = false;
            }
        }




        // A new attack needs no running attack and both boss and player inside numbered areas.
        // Super takes priority over combination, which takes priority over an ordinary pattern.
        if (!isAttacking && Quad> 0 && p.GetQuad() > 0)
        {
            isAttacking = true;
            

           
            if(superTime)
            {
                superTime = false;
                // The super attack first walks to QuadsList[5], the sixth entry; the walking
                // branch fires it on arrival.
                currentPos = QuadsList[5].transform.position;
                walking = true;
            }
            else if (compTime)
            {
                compTime = false;
                HandleComp();
            }
            else
            {
                PickAPattern();
            }
          
            

        }
        else if (walking)
        {
            // The destination is reassigned every tick. On arrival, either the super attack fires
            // or isAttacking clears, so the next tick picks a pattern from the new spot.
            navi.destination = currentPos;
            if (CloserThan(currentPos, distanceAway))
            {
                walking = false;
                if (currentPos.Equals(QuadsList[5].transform.position))
                {
                    SuperAttack();
                }
                else
                {
                    isAttacking = false;
                }
            }
        }
     
    }

    private void SetSuperTime()
    {
        // Rearms the super attack superTimer seconds later; it then waits for the next attack
        // start in FixedUpdate.
        Invoke("SuperTime", superTimer);
    }

    private void SuperTime()
    {
        superTime = true;
    }

    private void SetCompTime()
    {
        Invoke("CompTime", compTimer);
    }

    private void CompTime()
    {
        compTime = true;
    }





    


    private void SetUpSimpleDictionaries()
    {
        // Keys and values are area numbers 1 to 12, and area n is QuadsList[n - 1]. Each key maps
        // to the player areas that one straight charge from there can reach.
        SimpleDictionary = new Dictionary<int, HashSet<int>>();
        SimpleDictionary.Add(1, new HashSet<int>() { 1, 2, 3, 4, 5, 7 });
        SimpleDictionary.Add(2, new HashSet<int>() { 1, 2, 3, 4, 5 });
        SimpleDictionary.Add(3, new HashSet<int>() { 1, 2, 3, 4, 5, 6, 7, 10 });
        SimpleDictionary.Add(4, new HashSet<int>() { 1, 2, 3, 4, 5 });
        SimpleDictionary.Add(5, new HashSet<int>() { 1, 2, 3, 4, 5, 6 });
        SimpleDictionary.Add(6, new HashSet<int>() { 3, 5, 6, 7, 10, 11 });
        SimpleDictionary.Add(7, new HashSet<int>() { 1, 3, 6, 7, 8, 10 });
        SimpleDictionary.Add(8, new HashSet<int>() { 7, 8, 9, 10, 11, 12 });
        SimpleDictionary.Add(9, new HashSet<int>() { 8, 9, 10, 11, 12 });
        SimpleDictionary.Add(10, new HashSet<int>() { 3, 6, 7, 8, 9, 10, 11, 12 });
        SimpleDictionary.Add(11, new HashSet<int>() { 6, 8, 9, 10, 11, 12 });
        SimpleDictionary.Add(12, new HashSet<int>() { 8, 9, 10, 11, 12 });


        // Two-leg charges: first charge to the first listed area, then at the target. Areas 6 and
        // 7 have no entry, so those always walk.
        AltDictionary = new Dictionary<int, List<int>>();
        AltDictionary.Add(1, new List<int>() { 7, 8 });
        AltDictionary.Add(2, new List<int>() { 3, 6, 7, 10 });
        AltDictionary.Add(3, new List<int>() { 10, 8, 9, 11, 12 });
        AltDictionary.Add(4, new List<int>() { 3, 6, 7, 10 });
        AltDictionary.Add(5, new List<int>() { 6, 11 });
        AltDictionary.Add(8, new List<int>() { 7, 1 });
        AltDictionary.Add(9, new List<int>() { 10, 3, 6, 7 });
        AltDictionary.Add(10, new List<int>() { 3, 1, 2, 4, 5 });
        AltDictionary.Add(11, new List<int>() { 6, 5 });
        AltDictionary.Add(12, new List<int>() { 10, 3, 6, 7 });


        // Six combination patterns; each value is a 1-based index into Corners or QuadsList,
        // depending on the step in HandleComp.
        CompDictionary = new Dictionary<int, List<int>>();
        CompDictionary.Add(1, new List<int>() { 1, 2, 4, 3, 3, 10 });
        CompDictionary.Add(2, new List<int>() { 2, 1, 3, 4, 3, 10 });
        CompDictionary.Add(3, new List<int>() { 3, 4, 2, 1, 10, 3 });
        CompDictionary.Add(4, new List<int>() { 4, 3, 1, 2, 10, 3 });
        CompDictionary.Add(5, new List<int>() { 1, 6, 4});
        CompDictionary.Add(6, new List<int>() { 2, 6, 3 });




    }



    private void PickAPattern()
    {
        if(CurrentChargeCount % BounceFrequency == 0)
        {


			CurrentChargeCount = 1;
			GetComponent<Bounce>().AttackPlayer();
			// Restores the normal hang time after HandleComp set it to 0.5.
			GetComponent<Bounce>().HangTime = OldHangTime;

			if (transform.childCount > 0)
			{
				transform.DetachChildren();
			}

			// Colliders become triggers for the bounce; IsNotAttacking makes them solid again
			// after hang time plus StuckDelay seconds.
			GetComponent<PolygonCollider2D>().isTrigger = true;
			GetComponent<CircleCollider2D>().isTrigger = true;

			Invoke("IsNotAttacking", GetComponent<Bounce>().HangTime + StuckDelay);
		}
		else
		{
			System.Random rnd = new System.Random();
			// Next(0, 100) gives 0 to 99 and the test is inclusive, so with 10 the eleven values 0
			// to 10 pick a random area: an 11 in 100 chance.
			int randomChance = rnd.Next(0, 100);
			// Roughly percentageOfRandomness percent of charges go to a random section, 1 to 12.
			if (randomChance <= percentageOfRandomness)
			{
				randomChance = rnd.Next(1, 13);


				target = QuadsList[randomChance - 1].transform;
				HandleChargePos(randomChance);
			}
			else
			{
				target = p.transform;
				HandleChargePos(p.GetQuad());
			}

			// The count also rises when HandleChargePos falls back to walking.
			CurrentChargeCount++;


		}
    }

    private void ChangeDirection()
    {
        // The second leg aims at target's current position, so a target that is the player gets
        // its latest spot.
        UseAbility(target.position, attackSequence[0]);
        newDest = 0;
        Invoke("IsNotAttacking", chargeTime);

    }



    /// <summary>
    /// Quad must be 1 to 12, since SimpleDictionary has only those keys. Example: with the boss in
    /// area 1 and the player in 8, the direct set for 1 lacks 8, but AltDictionary[1] is {7, 8}. So
    /// the boss charges to area 7, then turns toward the target after chargeTime.
    /// </summary>
    private void HandleChargePos(int pQuad)
    {
        
        //Check SimpleDic
        if (SimpleDictionary[Quad].Contains(pQuad) )
        {
            navi.enabled = false;
            UseAbility(target.position, attackSequence[0]);
            Invoke("IsNotAttacking", chargeTime);
        }
        //Check Alt
        else if(AltDictionary.ContainsKey(Quad))
        {
            if(AltDictionary[Quad].Contains(pQuad))
            {
                navi.enabled = false;
                UseAbility(QuadsList[(AltDictionary[Quad][0] - 1)].transform.position, attackSequence[0]);
                newDest = pQuad;
                Invoke("ChangeDirection", chargeTime);
            }
            else 
            {
                EnableWalking();
            }
        }
        else 
        {
            EnableWalking();
        }
    }

    private void EnableWalking()
    {
        walking = true;
        // Areas 1 to 6 walk to area 3 and areas 7 to 12 to area 10. These two hubs have the widest
        // direct-charge sets.
        if(Quad < 7)
        {
            currentPos = QuadsList[2].transform.position;
        }
        else 
        {
            currentPos = QuadsList[9].transform.position;
        }


    }

    private void SuperAttack()
    {
        // Casts the second spell at the player, frees the boss after 3 seconds and rearms the next
        // super attack.
        UseAbility(p.transform.position, attackSequence[1]);
        Invoke("IsNotAttacking", 3);
        SetSuperTime();
    }

    private void HandleComp()
    {
        // Steps are 4 seconds apart; the short hang time and MaxShadowSpeed stay in effect until
        // ResetSpd.
        int pTime = 4;
        GetComponent<Bounce>().HangTime = .5f;
        GetComponent<Bounce>().ChangeSpeed(MaxShadowSpeed);
        attackPoints = new Queue<Vector2>();
        System.Random rnd = new System.Random();
        // Next(1, 7) picks pattern 1 to 6, matching the CompDictionary keys.
        int randomChance = rnd.Next(1, 7);

        int iter = 3;
        int pMod = 1;
        // Patterns 1 to 4 use six steps that alternate bounce and charge; patterns 5 and 6 use
        // three steps, all bounces.
        if (randomChance < 5)
        {
            iter = 6;
            pMod = 2;
        }

        Debug.LogWarning(randomChance+ " is the pattern");

        // Step i fires at i times 4 seconds, in enqueue order, so each BouncePattern or
        // ChargePattern dequeues its own point. Steps 0 to 3 use Corners, steps 4 and 5 use
        // QuadsList, and step 1 of three-step patterns uses QuadsList. Example: pattern 5 {1, 6,
        // 4} bounces to corner 1 at 0 s, area 6 at 4 s and corner 4 at 8 s.
        for (int i = 0; i < iter; i++)
        {
            if(i % pMod == 0)
            {
                if (i > 3 || (i == 1 && iter == 3))
                {
                    attackPoints.Enqueue(QuadsList[CompDictionary[randomChance][i] - 1].transform.position);
                }
                else
                {
                    attackPoints.Enqueue(Corners[CompDictionary[randomChance][i] - 1]);
                }
                Invoke("BouncePattern", i * pTime);
            }
            else
            {
                if (i > 3)
                {
                    attackPoints.Enqueue(QuadsList[CompDictionary[randomChance][i] - 1].transform.position);
                }
                else
                {
                    attackPoints.Enqueue(Corners[CompDictionary[randomChance][i] - 1]);
                }
                Invoke("ChargePattern", i * pTime);
            }
        }

        // Armed from this attack's start, while a six-step pattern runs 20 seconds plus 3 seconds
        // of recovery.
        SetCompTime();
    }

    private void ResetSpd()
    
    {
        GetComponent<Bounce>().ResetSpeed();
    }


    private void BouncePattern()
    {
        Debug.LogWarning("Bounce");
        if (attackPoints.Count > 0)
        {
            GetComponent<Bounce>().AttackPoint(attackPoints.Dequeue());
        }
        ResetIfEmpty();
    }


    private void ChargePattern()
    {
        Debug.LogWarning("Charge");
        if (attackPoints.Count > 0)
        {
            UseAbility(attackPoints.Dequeue(), attackSequence[0]);
        }
        ResetIfEmpty();
    }



    private void ResetIfEmpty()
    {
        // After the last point, the boss is released and its Bounce speed restored 3 seconds
        // later.
        if(attackPoints.Count <1)
        {
            Invoke("IsNotAttacking", 3);
            Invoke("ResetSpd", 3);
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {

    }


}
