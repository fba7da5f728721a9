/*
 * Zombie-faction tower. Once built (level above 0), a player action with goo spends one goo to
 * raise the fighter-zombie spawn event instead of upgrading. At level 0 it falls back to the base
 * upgrade path.
 */
using UnityEngine;

public class TowerController : StructureController
{
    public override LevelObjectFaction ObjectFaction => LevelObjectFaction.Zombie;

    public override LevelObjectType ObjectType => LevelObjectType.Tower;

    public void Awake()
    {
        Init();
    }
    protected override void HPZero()
    {
        base.HPZero();

    }

    public override bool PlayerAction(Necromancer player)
    {
        Debug.Log($"{name}: Player Action");

        if (!player.HasGoo)
        {
            return false;
        }
        else if (CurrentLevel > 0)
        {
            player.UseGoo(1);
            EventManager.TriggerSpawnFighterZombie();

            return true;
        }

        return base.PlayerAction(player);
    }


    void Update()
    {
        
    }
}
