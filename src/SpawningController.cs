using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps enemies topped up: when enemyCount falls below half of maxNumOfEmemies, spawning runs
/// until the maximum is reached.
/// </summary>
public class SpawningController : MonoBehaviour
{
    #region attributes
    [System.Serializable]
    public class Wave
    {
        public Transform[] enemies;
    public float spawnRate;
    }

    #endregion
    #region varibles
    public enum SpawnState { SPAWNING, WAITING };
    private SpawnState state = SpawnState.WAITING;

    public Wave EnemyWave;
    public Transform[] spawnPoints;
    public Transform[] routePoints;
    public List<Transform> randomGeneralRoute;
    public int maxNumOfEmemies;
    private GameObject BoundingBox;

    
    private int _spawnIndex;
    public int index;

    private int spawnLimitor;
    public int enemyCount;
    private readonly object countLock;
    #endregion
    #region Start/Update
    private void Awake()
    {
        CreateRoute();

    }

    void Start()
    {
        // Integer division, e.g. a maximum of 7 gives a refill threshold of 3.
        spawnLimitor = maxNumOfEmemies/2;
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame while below the threshold; the state check keeps a second SpawnWave
        // from starting while one runs.
        if(enemyCount < spawnLimitor && state != SpawnState.SPAWNING)
        {
            StartCoroutine(SpawnWave(EnemyWave));
        }
        
    }
    #endregion
    #region Spawning State Machine

    IEnumerator SpawnWave(Wave _wave)
    {

        state = SpawnState.SPAWNING; 

        // Only decrimentTally lowers enemyCount, so it must be called as enemies die for spawning
        // to resume.
        while (enemyCount < maxNumOfEmemies)
        {

            if (_wave.enemies.Length > 0)
            {
                int randNum = Random.Range(0, _wave.enemies.Length);
                SpawnEnemy(_wave.enemies[randNum]);
            }

            // Counted even when enemies is empty, so the loop still ends.
            enemyCount += 1;

            // spawnRate here is the delay in seconds between spawns.
            yield return new WaitForSeconds(_wave.spawnRate);
        }

        state = SpawnState.WAITING;

        yield break;
    }
    #endregion
    #region Spawning Methods
    void SpawnEnemy(Transform _enemy)
    {
        Transform _selectedSpawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        Transform EnemyInstance = Instantiate(_enemy, _selectedSpawnPoint.position, Quaternion.Euler(0f, 0f, 0f));
        EnemyInstance.name = EnemyInstance.name + " #" + _spawnIndex++;
        EnemyInstance.gameObject.SetActive(true);
    }
    #endregion Spawning Methods
    #region Utility

    public void decrimentTally()
    {
        enemyCount -= 1;
    }

    public void incrementTally()
    {
        enemyCount += 1;
    }
    /// <summary>
    /// Shuffles routePoints into randomGeneralRoute; no routePoints give an empty route.
    /// </summary>
    private void CreateRoute()
    {
        randomGeneralRoute = new List<Transform>();

        List<Transform> source = new List<Transform>(routePoints);
        while (source.Count > 1)
        {
            // get a random number smaller than the size.
            int idx = Random.Range(0, source.Count);
            // add the "random" element and remove from the source.
            randomGeneralRoute.Add(source[idx]);
            source.RemoveAt(idx);
        }
        // add the last element
        if (source.Count > 0) randomGeneralRoute.Add(source[0]);
    
    }

    #endregion

}
