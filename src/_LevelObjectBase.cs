using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses must call Init before any trigger callback arrives, because ContactObjects is created
/// there.
/// </summary>
public abstract class LevelObjectBase : MonoBehaviour
{
    public int MaxHP;
    public int StartingHP;

    public int CurrentHP;

    public bool Destroyed;
    public float DestroyDelay = 1;

    protected bool Destroying = false;

    protected List<LevelObjectBase> ContactObjects;

    protected bool paused = false;

    public abstract LevelObjectFaction ObjectFaction { get; }

    public abstract LevelObjectType ObjectType { get; }

    protected abstract void HPZero();

    public virtual void TakeDamage(LevelObjectBase source, int dmg)
    {
        // HP is not clamped, and HPZero runs on every hit that leaves it at or below zero, not
        // only the first.
        CurrentHP = CurrentHP - dmg;
        if (CurrentHP <= 0)
        {
            //Damage has resulted in death
            HPZero();
        }
    }

    //Manages subscribes to event hub
    public virtual void Init()
    {
        ContactObjects = new List<LevelObjectBase>();

        //Watch the pause/resume
        EventManager.SubscribeGamePaused(new EventManager.GamePausedHandler(Pause));
        EventManager.SubscribeGameResumed(new EventManager.GameResumedHandler(Resume));

        //Watch for objects being destroyed
        EventManager.SubscribeObjectDestroyed(new EventManager.ObjectDestroyedHandler(RemoveLevelObjectRef));

        CurrentHP = StartingHP;
    }

    protected virtual void TearDown()
    {
        ContactObjects.Clear();

        // Delegate removal matches target and method, so these new delegates remove the ones added
        // in Init.
        EventManager.UnsubscribeGamePaused(new EventManager.GamePausedHandler(Pause));
        EventManager.UnsubscribeGameResumed(new EventManager.GameResumedHandler(Resume));

        EventManager.UnsubscribeObjectDestroyed(new EventManager.ObjectDestroyedHandler(RemoveLevelObjectRef));
    }

    /// <summary>
    /// Destroying makes repeat calls no-ops. TearDown runs before the broadcast, so this object
    /// never receives its own destroyed notice while others drop their references to it; the
    /// GameObject goes after DestroyDelay seconds.
    /// </summary>
    protected virtual void Kill()
    {
        if (!Destroying)
        {
            //Turn off the renderer
            gameObject.SetActive(false);

            //No audio here, depends on mob (remember to play audio before making object inactive)

            Destroying = true;

            TearDown();

            //Trigger the event that an object has Died
            EventManager.TriggerObjectDestroyed(this);

            //Clean up the object
            Destroy(gameObject, DestroyDelay);
        }
    }

    protected void Pause()
    {
        paused = true;
    }

    protected void Resume()
    {
        paused = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(name + ": collider entered target=" + collision.name);
        //Add any contact objects that havent happened yet
        LevelObjectBase targetObj = collision.GetComponent<LevelObjectBase>();
        // Skipping duplicates means one exit event fully removes the contact.
        if (targetObj != null && !ContactObjects.Contains(targetObj))
        {
            ContactObjects.Add(targetObj);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log(name + ": collider exited target=" + collision.name);
        //Remove any objects no longer in contact
        LevelObjectBase targetObj = collision.GetComponent<LevelObjectBase>();
        // Colliders without a LevelObjectBase give null, which RemoveLevelObjectRef ignores.
        RemoveLevelObjectRef(targetObj);
    }

    protected virtual void RemoveLevelObjectRef(LevelObjectBase obj)
    {
        if (obj != null && ContactObjects.Contains(obj))
        {
            ContactObjects.Remove(obj);
        }
    }
}
