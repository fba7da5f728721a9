/*
 * Drives a zombie-faction fighter that wanders near a spawn point, asks for the nearest
 * Enemy-tagged target through SeekEnemy, walks toward it and strikes any human-faction object it
 * touches. wandering, searchingForEnemies and target act as a small state machine. Wandering
 * triggers a search, and SearchComplete with a non-null target ends wandering. Losing the target
 * returns the zombie to wandering around its current spot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class FighterZombie : MobBase
{
 
    public int wanderDistance = 5;
    public float maxRange = 21;

    //Attacking
    bool searchingForEnemies = false;

    UnityEngine.GameObject target = null;

    public AudioSource attackSound;

    bool wandering = true;
    bool attacking = false;

    /// <summary>
    /// Holds +1 for moving right and -1 for moving left.
    /// </summary>
    int facing;

    float spawnPosition;
    float attackTimeout;
    SpriteRenderer zombieSpriteRenderer;

    public override LevelObjectFaction ObjectFaction
    {
        get
        {
            return LevelObjectFaction.Zombie;
        }
    }

    public override LevelObjectType ObjectType
    {
        get
        {
            return LevelObjectType.Zombie;
        }
    }
    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();

        zombieSpriteRenderer = GetComponent<SpriteRenderer>();

        // Centre of the wander range; it is reset to the current x whenever the zombie loses its
        // target.
        spawnPosition = transform.position.x;

        System.Random rand = new System.Random();
        // Next(0, 2) yields 0 or 1: 0 becomes -1, facing left with the sprite unflipped, and 1
        // stays as right with the sprite flipped.
        facing = rand.Next(0, 2);
        if (facing == 0)
        {
            facing = -1;
            zombieSpriteRenderer.flipX = false;
        }
        else
        {
            zombieSpriteRenderer.flipX = true;
        }
    }

    public void SearchComplete(UnityEngine.GameObject newTarget)
    {
        searchingForEnemies = false;

        //Confirm that the target was set
        if (newTarget != null)
        {
            wandering = false;
            target = newTarget;
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(paused) return;

        if (attacking)
        {
            if (Time.time >= attackTimeout)
            {
                //Stop attacking
                attacking = false;
            }
        }

        //Check Randomized Sound
        System.Random rng = new System.Random();
        // Next(100) returns 0 to 99, so choice < 1 only on 0, giving about a 1% chance per frame
        // to ask for a sound.
        int choice = rng.Next(100);
        if (!IsPlayingRandomSound() && choice < 1)
        {
            EventManager.TriggerMobRandomSoundRequest(this);
        }

        //Check if this mob should be searching for enemy objects
        if (wandering && !searchingForEnemies)
        {
            //Ask to start seeking
            searchingForEnemies = true;
            // The flag is set before triggering so a synchronous SearchComplete can clear it; when
            // no target is found the zombie stays wandering and asks again next frame.
            EventManager.TriggerSeekEnemy(this);
        }

        //Check the mob state
        if (wandering)
        {
            //Wander Action
            WanderAction();
        }
        else
        {
            //Determine if objects are in melee contact
            IEnumerable<LevelObjectBase> contacts = ContactObjects.Where(o => o.ObjectFaction == LevelObjectFaction.Human);
            // A touching human halts seeking, and during cooldown the zombie stands still.
            if (contacts.Any())
            {
                if (!attacking)
                {
                    if(AttackAction(contacts)) return;
                }
            }
            else
            {
                //Determine if we have a target set yet
                if (target != null)
                {
                    //Seek Action
                    SeekAction();
                }
                else
                {
                    //Declare this zombie a free spirit
                    wandering = true;
                    // Unity's overloaded == treats a destroyed GameObject as null, so a killed
                    // target leads here; recentring spawnPosition keeps the new wander range
                    // around where the zombie stands.
                    spawnPosition = transform.position.x;
                }
            }
        }

    }

    bool AttackAction(IEnumerable<LevelObjectBase> enemyContacts)
    {
        //Attack the first body you meet
        Debug.Log(name + ": Attacking");
        // There is no type preference here, unlike knights: the first contact not yet destroyed is
        // hit.
        LevelObjectBase objInContact = enemyContacts.FirstOrDefault(o => !o.Destroyed);

        if (objInContact != null)
        {
            attacking = true;
            attackTimeout = Time.time + AttackCooldownInSeconds;

            //Deal damage to the target
            objInContact.TakeDamage(this, this.Damage);
            return true;
        }

        return false;

    }

    void SeekAction()
    {
        //Seek set target
        if (transform.position.x - target.transform.position.x < 0)
        {
            facing = 1;
            zombieSpriteRenderer.flipX = true;
            // The step is tested before moving: for example, with maxRange 21, x 20.9, Speed 2 and
            // a 0.1 s frame, extent is 21.1, so the zombie waits at the edge.
            float extent = transform.position.x + Speed * Time.deltaTime;
            if (extent > maxRange)
            {
                return;
            }
            transform.Translate(Vector3.right * (Speed * Time.deltaTime));
        }
        else
        {
            facing = -1;
            zombieSpriteRenderer.flipX = false;
            float extent = transform.position.x + -1 * Speed * Time.deltaTime;
            if (extent < (-1 * maxRange))
            {
                return;
            }
            transform.Translate(Vector3.left * (Speed * Time.deltaTime));
        }
    }

    void WanderAction()
    {
        float extent = transform.position.x + facing * Speed * Time.deltaTime;
        // Turns when the next step would pass +maxRange or once it is wanderDistance from spawnPosition.
        if (extent > maxRange || Math.Abs(transform.position.x - spawnPosition) >= wanderDistance)
        {
            // Example: with spawn 0 and wanderDistance 5, facing flips to -1 at x 5.0, and the
            // next step brings x below 5, so the next flip comes at -5.
            facing = facing * -1;
        }
        if (facing < 0)
        {
            zombieSpriteRenderer.flipX = false;
            transform.Translate(Vector3.left * (Speed * Time.deltaTime));
        }
        else
        {
            zombieSpriteRenderer.flipX = true;
            transform.Translate(Vector3.right * (Speed * Time.deltaTime));
        }
    }
}
