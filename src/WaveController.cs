/*
 * Runs a room's enemy waves as a state machine started by the player entering its trigger. In
 * COUNTING the countdown drops only while the room is activated, and at zero SpawnWave spawns the
 * current wave's enemies one by one before switching to WAITING. In WAITING, Update polls
 * StillAlive until it is empty, then waveComplete resets the countdown and moves to the next wave.
 * After the last wave, roomComplete unlocks the exit and disables the room's box colliders.
 * Leaving the room before that makes the colliders solid and locks the exit.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class WaveController : MonoBehaviour
{
    #region attributes
    [System.Serializable]
    public class Wave
    {
        public string name;
        public Transform enemy;
        public Transform miniBoss;
        public int enemyAmount;
        public float spawnRate;
    }
    #endregion varibles
    #region varibles
    public enum SpawnState { SPAWNING, WAITING, COUNTING };
    /// <summary>
    /// Starts in COUNTING, so the first wave comes timeBetweenWaves after activation.
    /// </summary>
    private SpawnState state = SpawnState.COUNTING;

    public Wave[] waves;
    public Transform[] spawnPoints;
    public Transform bossSpawnPoint;
    public int bossWave;
    private int currentWave = 0;
    private int _spawnIndex = 0;
    private int numberOfEmemies = 0;

    public float timeBetweenWaves;
    private float waveCountdown;

    public bool miniBossRoom = false;

    public Text enemyCountDisplay;
    private bool activated = false;
    private bool roomWasCleared = false;

    public GameObject VictoryMessage;

    public GameObject WaveNumber;

    public GameObject exit;


    /// <summary>
    /// Only regular enemies are tracked; the mini-boss is not added, so wave completion does not
    /// wait for it.
    /// </summary>
    public List<Transform> StillAlive = new List<Transform>();


    
    #endregion

    

    void Start()
    {
        if (spawnPoints.Length == 0)
        {
            // Start throws when no spawn points or no waves are set, since spawning indexes both
            // arrays.
            throw new ArgumentNullException("You must have a Spawn Point present in Level");
        }

        if (waves.Length == 0)
        {
            throw new ArgumentNullException("You must define how many waves are in the Level");
        }

        waveCountdown = timeBetweenWaves;
    }

    // Update is called once per frame
    void Update()
    {
        if(state == SpawnState.WAITING)
        {
            numberOfEmemies = getEnemyCount();

            switch(numberOfEmemies)
            {
                case 0:
                    waveComplete();
                    break;
                default:
                    break;
            }

            return;
        }

        if (waveCountdown <= 0)
        {
            // While SPAWNING the countdown stays at or below zero, but this state check keeps a
            // second coroutine from starting.
            if(state != SpawnState.SPAWNING && activated)
            {
                // Waves are shown one-based; for example, index 0 displays "Survive Wave 1".
                WaveNumber.GetComponent<Text>().text = "Survive Wave " + (currentWave + 1);
                StartCoroutine(SpawnWave(waves[currentWave]));
            }
        }
        else
        {
            if(activated)
            {
                waveCountdown -= Time.deltaTime;
            }
            
        }
    }

    IEnumerator SpawnWave(Wave _wave)
    {
        state = SpawnState.SPAWNING;
        Invoke("clearWaveCount", 1);

        if (miniBossRoom)
        {
            // The mini-boss appears only in mini-boss rooms, and only when this wave's index
            // equals bossWave.
            if (currentWave == bossWave)
            {
                SpawnMiniBoss(_wave.miniBoss);
            }

            for (int i = 0; i < _wave.enemyAmount; i++)
            {
                SpawnEnemy(_wave.enemy);

                // spawnRate counts enemies per second, so 2 gives a 0.5 s gap. The wait also
                // follows the last enemy, so WAITING begins one gap later.
                yield return new WaitForSeconds(1.0f / _wave.spawnRate);
            }

            state = SpawnState.WAITING;

            yield break;
        }
        else
        {
            for (int i = 0; i < _wave.enemyAmount; i++)
            {
                SpawnEnemy(_wave.enemy);

                yield return new WaitForSeconds(1.0f / _wave.spawnRate);
            }

            state = SpawnState.WAITING;

            yield break;
        }

        
        
    }

    void SpawnEnemy(Transform _enemy)
    {
        Transform _selectedSpawnPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
        Transform Enemy = Instantiate(_enemy, _selectedSpawnPoint.position, Quaternion.Euler(0f, 0f, 0f));
        StillAlive.Add(Enemy);
        // _spawnIndex keeps rising across waves; for example, the eighth enemy spawned gets " #7"
        // appended.
        Enemy.name = Enemy.name + " #" + _spawnIndex++;
    }

    
    void SpawnMiniBoss(Transform _miniBoss)
    {
        Instantiate(_miniBoss, bossSpawnPoint.position, Quaternion.Euler(0f, 0f, 0f));
    }

    int getEnemyCount()
    {
        // Destroyed enemies compare equal to null under Unity's overloaded ==, which is what lets
        // this prune them.
        StillAlive.RemoveAll(t => t == null); // Removes all null values as killed 
        return StillAlive.Count; // Since any objects set to null will be removed, when we check the count it will be updated
    }

    void waveComplete()
    {
        state = SpawnState.COUNTING;
        waveCountdown = timeBetweenWaves;

        // With 3 waves, finishing index 2 raises currentWave to 3 and completes the room, which
        // then resets it to 0.
        if (++currentWave >= waves.Length)
        {
            roomComplete();
        }

        
    }

    void roomComplete()
    {
        activated = false;
        print("room complete");
        exit.GetComponent<Doorway>().UnlockDoor();

        BoxCollider2D[] components = this.GetComponents<BoxCollider2D>();

        foreach (BoxCollider2D box in components)
        {
            box.enabled = false;
        }

        currentWave = 0;
        roomWasCleared = true;
        // The victory text shows only when no object tagged Enemy remains, and this is checked
        // only once, here.
        if (GameObject.FindGameObjectWithTag("Enemy") == null)
        {
            VictoryMessage.GetComponent<Text>().enabled = true;
            Invoke("HideVictoryText", 5);
        }
        
        Debug.Log("Room has been de-activated");

    }

    void HideVictoryText()
    {
        VictoryMessage.GetComponent<Text>().enabled = false;
    }

    void clearWaveCount()
    {
        WaveNumber.GetComponent<Text>().text = "";

    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        PlayerController Player = collision.gameObject.GetComponent<PlayerController>();

        if(Player)
        {
            // After a clear, entering or leaving no longer changes the room.
            if(!roomWasCleared)
                enterRoom();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        PlayerController Player = collision.gameObject.GetComponent<PlayerController>();

        if (Player)
        {
            if (!roomWasCleared)
            {
                lockRoom();
            }
        }
    }


    void enterRoom()
    {
        activated = true;

        Debug.Log("Room has been activated.");
    }

    void lockRoom()
    {
        BoxCollider2D[] components = this.GetComponents<BoxCollider2D>();

        foreach (BoxCollider2D box in components)
        {
            // Solid colliders stop acting as triggers, so these colliders no longer raise the
            // room's entry and exit callbacks.
            box.isTrigger = false;
        }

        if(exit != null)
        {
            // Sets the flag directly, unlike UnlockDoor, so SceneLockManager's record is left
            // unchanged.
            exit.GetComponent<Doorway>().unlocked = false;
        }
    }
}
