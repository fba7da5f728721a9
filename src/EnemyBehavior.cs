/*
 * Drives a human-faction knight that, each unpaused frame, flees after sunset, strikes a touching
 * zombie-faction object or walks toward the tower. Init, run from Awake, finds the Tower and
 * Necromancer objects by name and subscribes RunAway to sunset. TearDown, reached through the base
 * Kill, removes that subscription. Attacks are paced by attacking and attackTimeout. A fleeing
 * knight kills itself on reaching the nearest Spawn-tagged object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class EnemyBehavior : MobBase
{
    private Transform Tower;
    private Transform Necromancer;
    private Transform fleeSpawner;
    public float fleeSpeed = 1.5f;
    public AudioSource attackSound;
    /// <summary>
    /// Time.time at which the current attack ends and another may start; for example, at time 10
    /// with AttackCooldownInSeconds 2 it becomes 12.
    /// </summary>
    private float attackTimeout;
    SpriteRenderer knightSpriteRenderer;
    Animator animator;

    //Animation States
    const int STATE_IDLE = 0;
    const int STATE_ATTACK = 1;

    private bool isFleeing = false;
    private bool attacking = false;
    private bool isIdle = false;
    private bool isWalking = false;

    private int _currentAnimationState = STATE_IDLE;

    /// <summary>
    /// Order in which contact types are tried: a touching wall is hit before a zombie, and a zombie
    /// before the tower; types not listed are never attacked.
    /// </summary>
    private LevelObjectType[] attackPreference = new LevelObjectType[]{
        LevelObjectType.Wall,
        LevelObjectType.Zombie,
        LevelObjectType.Tower,
        LevelObjectType.Player
   };


    public override LevelObjectFaction ObjectFaction
    {
        get
        {
            return LevelObjectFaction.Human;
        }
    }

    public override LevelObjectType ObjectType
    {
        get
        {
            return LevelObjectType.Knight;
        }
    }

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();

        EventManager.SubscribeSunset(new EventManager.SunsetHandler(RunAway));

        // GameObject.Find searches the loaded scene by name; both transforms serve as move targets
        // every frame, so reading .transform throws if either object is absent at init.
        Tower = GameObject.Find("Tower").transform;
        Necromancer = GameObject.Find("Necromancer").transform;
        knightSpriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();

        changeState(STATE_IDLE);
        isFleeing = false;
        attacking = false;
    }

    protected override void TearDown()
    {
        base.TearDown();

        // Delegates compare equal by target and method, so this fresh delegate removes the one
        // added in Init.
        EventManager.UnsubscribeSunset(new EventManager.SunsetHandler(RunAway));
    }

    private void Update()
    {
        if(paused) return;

        if (isFleeing)
        {
            //Flee Action
            FleeAction();
        }
        else
        {
            //Determine if we can stop attacking
            if (attacking)
            {
                if (Time.time >= attackTimeout)
                {
                    //Stop attacking
                    attacking = false;
                }
            }

            //Determine if still meleeing
            IEnumerable<LevelObjectBase> contacts = ContactObjects.Where(o => o.ObjectFaction == LevelObjectFaction.Zombie);
            // While any zombie-faction object touches the knight it does not advance: it attacks
            // once the cooldown has expired and otherwise waits.
            if (contacts.Any())
            {
                if (!attacking)
                {
                    if(AttackAction(contacts)) return;
                }
            }
            else
            {
                //Advance Action
                AdvanceAction();
            }


        }
    }

    void FleeAction()
    {
        // Heads for the spawner's x at the Necromancer's height; flipX is true whenever the knight
        // is left of the spawner or less than one unit to its right.
        Vector3 directionVector = new Vector3(fleeSpawner.position.x, Necromancer.position.y, 0) - transform.position;
        if(transform.position.x-fleeSpawner.position.x<1)
            knightSpriteRenderer.flipX = true;
        else
           knightSpriteRenderer.flipX = false;
        directionVector = directionVector.normalized;

        // Vector2.Distance ignores z, so arrival means within one unit in the x-y plane; the
        // knight then ends through Kill, not HPZero, so no MobDeath is raised.
        if (Vector2.Distance(fleeSpawner.position, transform.position) > 1)
        {
            //Continue fleeing
            transform.position += (directionVector * fleeSpeed * Time.deltaTime);
        }
        else
        {
            //Once at  one of the destination points, go down!
            Kill();
        }
    }

    bool AttackAction(IEnumerable<LevelObjectBase> enemyContacts)
    {
        //Start attacking
        foreach (var objType in attackPreference)
        {
            // Takes the first live contact of the current preferred type; a hit starts the
            // cooldown, fires the animation trigger and sound, then deals Damage.
            LevelObjectBase obj = enemyContacts.FirstOrDefault(o => o.ObjectType == objType && !o.Destroyed);
            if (obj != null)
            {
                attacking = true;
                attackTimeout = Time.time + AttackCooldownInSeconds;

                //Set the attack animation
                animator.SetTrigger("KnightAttack");

                //Play an attack noise
                attackSound.Play();

                obj.TakeDamage(this, this.Damage);

                //Check out of for loop if found
                return true;
            }
        }

        //Nothing found to attack
        return false;
    }

    void AdvanceAction()
    {
        //Continue towards tower
        Vector3 directionVector = new Vector3(Tower.position.x, Necromancer.position.y, 0) - transform.position;
        // The target point is the tower's x at the Necromancer's height; the one-unit arrival test
        // is repeated every frame.
        if(transform.position.x-Tower.position.x<1)
            knightSpriteRenderer.flipX = true;
        else
           knightSpriteRenderer.flipX = false;
        directionVector = directionVector.normalized;

        //Always exclude "y" thus limiting movement only to the x-axis

        if (Vector2.Distance(Tower.position, transform.position) > 1)
        {
            transform.position += (directionVector * Speed * Time.deltaTime);
        }
        else
        {
            //Once at the tower, stop continue moving
        }
    }

    void RunAway()
    {
        isFleeing = true;
        attacking = false;

        //Get the fleespawn location
        GameObject[] fleeSpawners = GameObject.FindGameObjectsWithTag("Spawn");
        // The nearest Spawn-tagged object at the moment of sunset is kept for the whole flight.
        fleeSpawner = GetClosestObject(fleeSpawners);


    }

    Transform GetClosestObject(GameObject[] objects)
    {

        Transform closestObject = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject candidate in objects)
        {
            Vector3 difference = candidate.transform.position - position;
            // Squared length ranks distances like true length without a square root; an empty
            // array yields null, and on a tie the earlier object wins.
            float currentDistance = difference.sqrMagnitude;

            if (currentDistance < distance)
            {
                distance = currentDistance;
                closestObject = candidate.transform;
            }
        }
        return closestObject;
    }

    void changeState(int state)
    {
        // Skips the animator when the requested state is already current; values other than the
        // two constants are recorded without touching the animator.
        if (_currentAnimationState == state)
            return;

        switch (state)
        {
            case STATE_IDLE:
                animator.SetInteger("State", STATE_IDLE);
                break;
            case STATE_ATTACK:
                animator.SetInteger("State", STATE_ATTACK);
                break;
        }

        _currentAnimationState = state;
    }

}
