/*
 * Base for mobs that adds damage, speed, cooldown and random-sound state to LevelObjectBase; at
 * zero HP it broadcasts death position and faction before marking itself destroyed and killing
 * itself.
 */
using UnityEngine;

public abstract class MobBase : LevelObjectBase
{
    public int Damage;
    public float Speed;
    public float AttackCooldownInSeconds;
    public RandomSoundPlayer randomSoundPlayer;
    private bool playingRandomSound;


    protected override void HPZero()
    {
        //Notify that this mob died:
        float x = this.transform.position.x;
        LevelObjectFaction faction = this.ObjectFaction;

        EventManager.TriggerMobDeath(x, faction);

        Destroyed = true;

        this.Kill();
    }

    public void DonePlayingRandomSound()
    {
        playingRandomSound = false;
    }

    public bool IsPlayingRandomSound()
    {
        return playingRandomSound;
    }

    /// <summary>
    /// The busy flag is set only when a player is assigned, so IsPlayingRandomSound stays false for
    /// mobs without one.
    /// </summary>
    public void PlayRandomSound()
    {
        if (randomSoundPlayer != null)
        {
            //Set internal refernce to true
            playingRandomSound = true;
            randomSoundPlayer.PlaySound();
        }
    }

    public override void Init()
    {
        base.Init();
        playingRandomSound = false;
    }
}
