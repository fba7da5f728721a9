/*
 * Single-use gravestone. The first player action gives the player one goo and destroys the object
 * half a second later, and any later action returns false.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class GravestoneController : StructureController
{
    public override LevelObjectFaction ObjectFaction => LevelObjectFaction.Unknown;

    public override LevelObjectType ObjectType => LevelObjectType.GraveStone;

    /// <summary>
    /// Guards against repeated actions during the half-second before destruction.
    /// </summary>
    bool ActionActivated = false;


    public override bool PlayerAction(Necromancer player)
    {
        Debug.Log($"{name}: Player Action");
        if (!ActionActivated)
        {
            ActionActivated = true;
            player.AddGoo(1);

            // The delay keeps the object alive briefly after collection.
            Destroy(gameObject, .5f);
            
            return true;
        }

        return false;
    }
}
