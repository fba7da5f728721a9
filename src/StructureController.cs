/*
 * Base for buildable structures. Each has a level from 0 to MaxLevel, and a per-level map gives
 * its sprite and halo. Init must run first to build the map lookup and apply StartingLevel and
 * StartingHP. The halo shows while the player overlaps the trigger. PlayerAction spends one goo
 * only when PowerUp succeeds. Reaching zero HP calls PowerDown, which drops a level and refills
 * HP. At level 0 with no HP, RenderObjectLevel marks the structure destroyed and moves its
 * collider to another layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class StructureController : LevelObjectBase
{
    /// <summary>
    /// One entry per level. Level is the dictionary key, so every level the structure can reach
    /// needs an entry.
    /// </summary>
    [Serializable]
    public struct SpriteStateMap
    {
        public int Level;
        public Sprite ObjectSprite;
        public GameObject Halo;
    }


    /// <summary>
    /// Layer the collider is moved to once the structure is destroyed.
    /// </summary>
    public const int DESTROYED_STRUCTURE_LAYER = 11;

    public const int STRUCTURE_LAYER = 9;

    [Tooltip("The maximum development level for the structure")]
    public int MaxLevel = 1;

    [Tooltip("The initial development level for the structure (0-MaxLevel)")]
    public int StartingLevel = 1;

    [Tooltip("The current durability level for the structure (0-100")]
    public GameObject Halo;

    public Sprite ReadyHalo;
    public Sprite ActiveHalo;

    public GameObject RBCollider;

    public SpriteStateMap[] spriteStateMap;
    /// <summary>
    /// Built from spriteStateMap in Init.
    /// </summary>
    protected Dictionary<int, SpriteStateMap> spriteStateMapDictionary;
    protected SpriteRenderer selfRenderer;
    public int CurrentLevel;
    public bool Active { get; set; }

    public override void Init()
    {
        base.Init();

        spriteStateMapDictionary = new Dictionary<int, SpriteStateMap>();

        foreach (var element in spriteStateMap)
        {
            // Dictionary.Add throws on a duplicate Level, so each entry's Level must be unique.
            spriteStateMapDictionary.Add(element.Level, element);
        }

        selfRenderer = GetComponent<SpriteRenderer>();
        CurrentLevel = StartingLevel;
        CurrentHP = StartingHP;

        RenderObjectLevel();
    }

    protected virtual void RenderObjectLevel()
    {
        // Get halo sprite data for the structure (if available)
        SpriteStateMap currentState = spriteStateMapDictionary[CurrentLevel];

        if (Halo != null)
        {
            // The previous level's halo is hidden before the reference is replaced, so it does not
            // stay visible.
            SetHaloState(false);
        }

        Halo = currentState.Halo;

        SetHaloState(Active);

        // Get sprite to display
        selfRenderer.sprite = currentState.ObjectSprite;

        // Destroyed needs both conditions. Level 0 with HP left is still standing and collidable.
        if (CurrentLevel <= 0 && CurrentHP <= 0)
        {
            Destroyed = true;
            // Pull structure off the collision layer (bypass)
            RBCollider.layer = DESTROYED_STRUCTURE_LAYER;
        }
        else
        {
            Destroyed = false;
            // Put structure back on the collision layer
            RBCollider.layer = STRUCTURE_LAYER;
        }

    }

    protected override void HPZero()
    {
        // HP reaching zero always goes through PowerDown, so subclasses can override either step.
        PowerDown();
    }

    public virtual bool PowerUp()
    {
        // With MaxLevel 2 at level 1, PowerUp raises the level to 2 and re-renders. At level 2, it
        // only refills HP if it is below MaxHP. Otherwise it returns false, and PlayerAction then
        // spends no goo.
        if (CurrentLevel < MaxLevel)
        {
            // Increment current level
            CurrentLevel++;

            // Give wall life back if none
            if (CurrentHP <= 0)
            {
                CurrentHP += MaxHP;
            }

            // Update sprite visual
            RenderObjectLevel();
            return true;
        }
        else if (CurrentHP < MaxHP)
        {
            // Only HP changes here, so sprite, halo, layer and Destroyed keep their current state.
            CurrentHP = MaxHP;

            return true;
        }

        return false;

    }

    public virtual bool PowerDown()
    {
        if (CurrentLevel > 0)
        {
            CurrentLevel--;
            // HP is added to, not reset, so overkill carries over. At level 2 with HP -3 and MaxHP
            // 10, the result is level 1 with HP 7.
            CurrentHP += MaxHP;

            RenderObjectLevel();

            return true;
        }

        // At level 0, re-rendering is what sets Destroyed and the destroyed layer when HP is at or
        // below zero.
        RenderObjectLevel();
        return false;
    }

    protected void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log($"{name}:{collision.name} entered {name} space.");
        var player = collision.GetComponent<LevelObjectBase>();

        // Only an object reporting LevelObjectType.Player lights the halo.
        if (player != null && player.ObjectType == LevelObjectType.Player)
        {
            SetActive();
        }



    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log($"{name}:{collision.name} exited {name} space.");

        var player = collision.GetComponent<LevelObjectBase>();
        if (player != null && player.ObjectType == LevelObjectType.Player)
        {
            SetInactive();
        }
    }

    public void SetActive()
    {
        Active = true;

        SetHaloState(Active);
    }

    public void SetInactive()
    {
        Active = false;
        SetHaloState(Active);
    }


    private void SetHaloState(bool state)
    {
        if (Halo != null)
        {
            Halo.SetActive(state);
        }

    }

    /// <summary>
    /// Goo is spent only when PowerUp returns true, so a maxed, fully healed structure costs
    /// nothing.
    /// </summary>
    public virtual bool PlayerAction(Necromancer player)
    {
        if (player.HasGoo)
        {
            if (PowerUp())
            {
                player.UseGoo(1);

                return true;
            }
        }

        return false;
    }
}
