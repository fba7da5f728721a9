/*
 * Player character. Each unpaused frame it clears an expired invulnerability window, then either
 * applies a queued knockback force or reads horizontal input. The input moves and flips the sprite
 * within ±outerBounds and sets the animator state. Trigger callbacks record the structure being
 * overlapped, and Space calls that structure's PlayerAction. It holds the goo count and broadcasts
 * every change. Taking damage starts an invulnerability window, queues knockback away from the
 * source and flashes the sprite red. The x position is published every unpaused frame.
 */
using System.Collections;
using UnityEngine;

public class Necromancer : MobBase
{
    /// <summary>
    /// Half-width of the allowed walking range: with 17, x must stay within -17 to 17.
    /// </summary>
    public float outerBounds = 17;
    public Rigidbody2D rb;

    public bool knockBack;
    public float thrust = 250f;

    /// <summary>
    /// An absolute Time.time value, not a duration.
    /// </summary>
    private float invulnerabiliyTimeout;
    private bool invulnerable;
    public float HitInvulnerabilityTime = 1f;
    private bool knockBackRight;

    private int goo = 0;
    private SpriteRenderer necroSpriteRenderer;
    /// <summary>
    /// Either 1 (facing right) or -1 (facing left). It only changes when there is input, so the
    /// sprite keeps its last facing while idle.
    /// </summary>
    private int spriteFacing;
    /// <summary>
    /// Set by OnTriggerEnter2D and cleared by OnTriggerExit2D. It is null when not overlapping a
    /// structure.
    /// </summary>
    private StructureController targetStructure;
    private Color originalNecroColor;
    private Animator animator;
    /// <summary>
    /// Starting as idle means the first idle frame makes no animator call.
    /// </summary>
    private int _currentAnimationState = STATE_IDLE;

    private const int STATE_IDLE = 0;
    private const int STATE_WALK = 1;
    public override LevelObjectFaction ObjectFaction => LevelObjectFaction.Zombie;


    public override LevelObjectType ObjectType => LevelObjectType.Player;

    private void Awake()
    {
        Init();

    }

    public override void Init()
    {
        base.Init();
        necroSpriteRenderer = GetComponent<SpriteRenderer>();
        originalNecroColor = necroSpriteRenderer.material.color;
        rb = GetComponent<Rigidbody2D>();
        spriteFacing = 1;
        animator = GetComponent<Animator>();

    }

    public bool HasGoo => goo > 0;

    public void AddGoo(int amt)
    {
        goo += amt;
        EventManager.TriggerGooLevelChanged(goo);
    }

    /// <summary>
    /// No balance check here. The callers shown test HasGoo before spending 1.
    /// </summary>
    public void UseGoo(int amt)
    {
        goo -= amt;
        EventManager.TriggerGooLevelChanged(goo);
    }
    void Update()
    {
        // paused comes from the base class. While it is set, the frame skips everything, including
        // the position event.
        if (paused)
            return;

        if (invulnerable && Time.time >= invulnerabiliyTimeout)
        {
            invulnerable = false;
        }

        // Knockback is a single force on one frame, and the flag is cleared right away. That frame
        // skips movement and the structure action.
        if (knockBack)
        {
            Debug.LogWarning("ForceApplied");
            int x = 1;
            knockBack = !knockBack;
            // With knockBackRight false the force points left, along -transform.right.
            if (!knockBackRight)
                x = -1;

            rb.AddForce(transform.right * thrust * x);
        }
        else
        {
            moveHandler();

            if (targetStructure != null)
            {
                // GetKeyDown fires once per press, so holding Space performs one action.
                if (Input.GetKeyDown("space"))
                {
                    targetStructure.PlayerAction(this);
                }
            }
            
        }

        // Fired even when the player did not move this frame.
        EventManager.TriggerPlayerMoved(this.transform.position.x);


    }

    private void moveHandler()
    {
        var xMove = Input.GetAxis("Horizontal");

        // Input.GetAxis returns a smoothed value in -1..1, so the walk state stays on until the
        // axis settles at exactly 0.
        if (xMove == 0)
        {
            changeState(STATE_IDLE);
        }
        else
        {
            changeState(STATE_WALK);
            if (xMove < 0)
            {
                spriteFacing = -1;
            }
            else if (xMove > 0)
            {
                spriteFacing = 1;
            }

            if (spriteFacing == -1 && necroSpriteRenderer != null)
            {
                necroSpriteRenderer.flipX = true;
            }
            else if (spriteFacing == 1 && necroSpriteRenderer != null)
            {
                necroSpriteRenderer.flipX = false;
            }

            // The step is predicted before it is taken. With Speed 5, deltaTime 0.02 and xMove 1,
            // from x 16.95 the target is 17.05. That exceeds 17, so the whole step is dropped,
            // leaving the player short of the edge rather than clamped to it.
            var position = transform.position.x + xMove * Speed * Time.deltaTime;
            if (position > outerBounds || position < -1 * outerBounds)
            {
                return;
            }

            transform.Translate(Vector3.right * xMove * Speed * Time.deltaTime);
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log($"{name}:{name} entered {collision.name} space.");
        // Every trigger entry overwrites the target. Entering a trigger without a
        // StructureController sets it to null.
        targetStructure = collision.gameObject.GetComponent<StructureController>();

        if (targetStructure != null)
        {
            Debug.Log($"{name}:{targetStructure.name} structure found");
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log($"{name}:{name} exited {collision.name} space.");
        // Leaving any trigger clears the target, even while another structure is still overlapped.
        targetStructure = null;
    }

    public override void TakeDamage(LevelObjectBase source, int dmg)
    {
        Debug.LogWarning($"{name}: Damage Applied - HP={CurrentHP} invulnerable={invulnerable} dmg={dmg}");

        // The hit is logged before this check, but during the window it deals no damage and causes
        // no knockback.
        if (invulnerable)
            return;

        base.TakeDamage(source, dmg);

        // Applies knockback effect
        knockBack = true;

        // A source at x 2 hitting a player at x 5 gives true, which pushes the player right, away
        // from the source.
        knockBackRight = source.transform.position.x < transform.position.x ? true : false;

        invulnerable = true;
        invulnerabiliyTimeout = Time.time + HitInvulnerabilityTime;

        
        // Five cycles of 0.1 s red and 0.1 s normal last about 1 s, matching the default
        // HitInvulnerabilityTime.
        StartCoroutine("Flasher");
    }

    IEnumerator Flasher()
    {
        for (int i = 0; i < 5; i++)
        {
            // Flashes red
            necroSpriteRenderer.material.color = Color.red;
            yield return new WaitForSeconds(.1f);

            // Back to normal
            necroSpriteRenderer.material.color = originalNecroColor;
            yield return new WaitForSeconds(.1f);
        }

        // Ensures the original color is restored when the loop ends.
        necroSpriteRenderer.material.color = originalNecroColor;
    }

    /// <summary>
    /// Sets the current state for the Necormancer
    /// </summary>
    /// <param name="state">STATE_IDLE=0 STATE_WALK=1</param>
    private void changeState(int state)
    {
        // Repeated calls with the same state make no animator call, so SetInteger runs only on a
        // transition.
        if (_currentAnimationState == state)
            return;

        switch (state)
        {
            case STATE_WALK:
                animator.SetInteger("State", STATE_WALK);
                break;
            case STATE_IDLE:
                animator.SetInteger("State", STATE_IDLE);
                break;
        }

        _currentAnimationState = state;

    }
}
