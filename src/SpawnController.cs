/*
 * Spawns a wave on every sunrise. It counts days, picks the left or right spawn point by parity,
 * and creates four Enemy copies there, spaced by spawnDelayInSeconds and parented under this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnController : MonoBehaviour
{
    public GameObject Enemy;
    public float spawnDelayInSeconds = 1f;
    private int daysPassed = 0;
    private GameObject leftSpawner;
    private GameObject rightSpawner;

    private void Start()
    {
        EventManager.SubscribeSunrise(StartNextWave);

        // The spawn points are looked up by scene object name once at Start, so both must exist
        // then.
        leftSpawner = GameObject.Find("LeftSpawn");
        rightSpawner = GameObject.Find("RightSpawn");
    }

    private void Update()
    {

    }

    private void StartNextWave()
    {
        // The day count is incremented before spawning. Day 1 is odd and uses the left spawner,
        // day 2 the right, and so on.
        daysPassed++;
        StartCoroutine(SpawnEnemies());
    }


    private IEnumerator SpawnEnemies()
    {
        // alternate the side the zombies spawn on each round
        GameObject spawnParent;
        if (daysPassed % 2 == 0)
        {
            spawnParent = rightSpawner;
        }
        else
        {
            spawnParent = leftSpawner;
        }
        
        
        
        for (int i = 0; i < 4; i++)
        {
            GameObject childObject = Instantiate(Enemy, spawnParent.transform.position,
                spawnParent.transform.rotation);
            // Spawned enemies are grouped under this controller's transform.
            childObject.transform.parent = this.gameObject.transform;
            // Uses scaled time, so spawning halts while timeScale is 0.
            yield return new WaitForSeconds(spawnDelayInSeconds);
        }

        yield return null;
    }
}
