using UnityEngine;
using System;

public class LevelController : MonoBehaviour
{
    //prefab list of grave stones when day = 1
    public Transform[] graveStoneSource;
    public Transform fighterZombieSource;

    public AudioSource[] knightBattleCry;

    public int day = 1;

    //Also represent the range that the graves will grow in
    public int graveSpawnMultiplier = 5;

    public int initialGravestoneRange = 10;

    public float gravestoneY = -1.92f;
    public float fighterZombieY = -1.92f;

    //number of random mob sounds that may play at the same time
    public int maxRandomMobSounds = 5;

    //The % chance that a new gravestone will pop up when an enemy dies
    public int graveStoneSpawnChance = 40;
    private int currentRandomSounds;

    void Awake()
    {
        //init variables
        currentRandomSounds = 0;

        //Watch for spawn fighter przombie
        EventManager.SubscribeSpawnFighterZombie(new EventManager.SpawnFighterZombieHandler(SpawnFighterZombie));

        //Watch for search for enemy events
        EventManager.SubscribeSeekEnemy(new EventManager.SeekEnemyHandler(SeekEnemy));

        //Watch for mob random sound clips (bracket these with a min/max)
        EventManager.SubscribeMobRandomSoundRequest(new EventManager.MobRandomSoundRequestHandler(CheckRandomMobSoundLimit));
        EventManager.SubscribeMobRandomSoundComplete(new EventManager.MobRandomSoundCompleteHandler(CompleteRandomMobSound));

        //Watch for mob death clips (bracket these with a min/max)
        EventManager.SubscribeMobDeath(new EventManager.MobDeathHandler(HandleKnightDeath));

        //Watch for eveng day
        EventManager.SubscribeSunrise(new EventManager.SunriseHandler(FireRandomKnightBattleCry));
    }

    /// <summary>
    /// Caps concurrent random mob sounds at maxRandomMobSounds; a request over the cap is dropped
    /// and that mob stays silent.
    /// </summary>
    private void CheckRandomMobSoundLimit(MobBase mob)
    {
        if (currentRandomSounds < maxRandomMobSounds)
        {
            mob.PlayRandomSound();
            currentRandomSounds++;
        }
    }

    private void CompleteRandomMobSound()
    {
        // Pairs with the increment above; a completion without a granted request pushes the count
        // below the number really playing.
        currentRandomSounds--;
    }

    void FireRandomKnightBattleCry()
    {

            //Pick a random battle cry
            System.Random rand = new System.Random();
            // Next returns 0 to Length - 1; with an empty array it returns 0 and the indexing
            // throws.
            int index = rand.Next(knightBattleCry.Length);

            AudioSource choice = knightBattleCry[index];
            //Play choice of battle cry
            choice.Play();
    }

    void HandleKnightDeath(float xPosition, LevelObjectFaction faction)
    {
        //Chance to spawn a new Gravestone directly under enemy

        if (faction == LevelObjectFaction.Human)
        {
            System.Random rand = new System.Random();
            // Next(100) yields 0 to 99, so a graveStoneSpawnChance of 40 means a 40% chance.
            int chance = rand.Next(100);
            // A spawned grave's x is pushed out of the band -3 < x < 3: -1.5 becomes -3, and 0 or
            // 2.9 become 3.
            if (chance < graveStoneSpawnChance)
            {
                //replace the xposition if it is too close to the tower
                if (xPosition < 0 && xPosition > -3)
                {
                    xPosition = -3;
                }
                else if (xPosition < 3 && xPosition >= 0)
                {
                    xPosition = 3;
                }

                int choiceIndex = rand.Next(graveStoneSource.Length);
                Transform choice = graveStoneSource[choiceIndex];

                Transform newGrave = Instantiate(choice, new Vector3(xPosition, gravestoneY, 0), Quaternion.identity);

                //Set the parent of the new gravestone to this LevelController
                newGrave.transform.parent = this.transform;
            }
        }
    }

    void SeekEnemy(FighterZombie zombie)
    {
        //Find all enemies
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        //Cycle to determine closest
        float zombiePosition = zombie.transform.position.x;

        GameObject target = null;
        // Enemies 10000 or more units away are never chosen; with no enemies the target stays null
        // and the zombie keeps wandering.
        float closestXPosition = 10000; //infinity
        foreach (GameObject enemy in enemies)
        {
            //Calculate new closest
            if (Math.Abs(enemy.transform.position.x - zombiePosition) < closestXPosition)
            {
                // The strict < keeps the first enemy found when two are equally close.
                target = enemy;
                closestXPosition = Math.Abs(enemy.transform.position.x - zombiePosition);
            }
        }

        //Report back your results
        zombie.SearchComplete(target);
    }

    void SpawnFighterZombie()
    {
        // Zombies always appear at x = 0.
        Transform newZombie = Instantiate(fighterZombieSource, new Vector3(0, fighterZombieY, 0), Quaternion.identity);

        //Set the parent
        newZombie.transform.parent = this.transform;
    }

    void Start()
    {
        System.Random rand = new System.Random();

        int addToLast = 1;

        Transform newGrave = null;
        // Builds graveSpawnMultiplier graves, alternating right then left, each 3 to
        // initialGravestoneRange - 1 units out: a range of 10 gives |x| from 3 to 9. A range below
        // 3 makes Next throw.
        for (int i = 0; i < graveSpawnMultiplier; i++)
        {
            //Get the configuration for iteration i
            int choiceIndex = rand.Next(graveStoneSource.Length);
            Transform choice = graveStoneSource[choiceIndex];

            //balance the postions to alternate left and right
            newGrave = Instantiate(choice, new Vector3(rand.Next(3, initialGravestoneRange) * addToLast, gravestoneY, 0), Quaternion.identity);

            //Set the parent of the new gravestone to this LevelController
            newGrave.transform.parent = this.transform;

            //Each iteration, spawn a new grave on the alternate side of the stage
            addToLast = addToLast * -1;
        }
    }

    void Update()
    {
    }

    internal void InitializeLevel()
    {
    }
}
