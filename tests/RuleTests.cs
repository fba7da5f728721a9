/*
 * Checks the rules that the jobs rest on, each in a setup that isolates it: the order in which
 * knights pick targets, wall levels and HP, goo kept when an action changes nothing, where a
 * knight's grave lands, the side the second day's knights come from, the mob sound cap, and the
 * player's knockback and hit immunity. Tests change fields on the zombie and knight prefabs or on
 * the level before anything is spawned from them.
 */
using System.Linq;
using Assets.Scripts.StructureControllers;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, where a fault would hide.
/// </summary>
public class RuleTests
{
    [Fact]
    public void KnightsStrikeWallThenZombieThenTowerThenPlayer()
    {
        Game game = Play.Started(0);
        // A zombie with 100 HP, no damage and no speed stands still and absorbs hits without
        // killing the knight.
        game.Zombie.StartingHP = 100;
        game.Zombie.Damage = 0;
        game.Zombie.Speed = 0;
        EventManager.TriggerSpawnFighterZombie();
        FighterZombie zombie = game.InLevel<FighterZombie>()[0];
        game.LeftWall.transform.position = new Vector3(0, -1.92f, 0);
        game.Knight.GetComponent<EnemyBehavior>().AttackCooldownInSeconds = 0.1f;
        game.SpawnKnight(0.5f);

        // The expected order of targets; the wall is moved to 0 so that all four are within the
        // knight's reach.
        LevelObjectBase[] targets = { game.LeftWall, zombie, game.Tower, game.Player };
        for (int struck = 0; struck < targets.Length; struck++)
        {
            int[] before = targets.Select(t => t.CurrentHP).ToArray();
            game.Wait(0.5f);
            for (int i = struck; i < targets.Length; i++)
                Assert.Equal(i == struck, targets[i].CurrentHP < before[i]);
            // Moving the struck target to x = 8 puts it out of reach, so the next one in order
            // becomes the target.
            targets[struck].transform.position = new Vector3(8, -1.92f, 0);
        }
    }

    [Fact]
    public void AWallDropsALevelPerEmptiedHPIsDestroyedAtLevelZeroAndRisesAgain()
    {
        Game game = Play.Started(0);
        WallController wall = game.LeftWall;
        wall.TakeDamage(null, 10);
        // A wall that starts at level 1 with 10 HP and takes 10 damage drops to level 0 with a
        // full 10 HP and still stands.
        Assert.Equal((0, 10, false), (wall.CurrentLevel, wall.CurrentHP, wall.Destroyed));

        wall.TakeDamage(null, 12);
        // A further 12 damage, more than the 10 it has left, destroys it.
        Assert.True(wall.Destroyed);
        Assert.Equal(StructureController.DESTROYED_STRUCTURE_LAYER, wall.gameObject.layer);
        EnemyBehavior knight = game.SpawnKnight(wall.transform.position.x - 1.5f);
        // On the destroyed-structure layer the wall no longer blocks, so a knight 1.5 units to its
        // left passes 1.5 units beyond it within 2 seconds.
        Assert.True(game.Until(() => knight.transform.position.x > wall.transform.position.x + 1.5f, 2), "knights walk through");

        Assert.True(wall.PowerUp());
        // Powering up a destroyed wall rebuilds it at level 1 with 8 HP, back on the structure
        // layer.
        Assert.Equal((1, 8, false), (wall.CurrentLevel, wall.CurrentHP, wall.Destroyed));
        Assert.Equal(StructureController.STRUCTURE_LAYER, wall.gameObject.layer);
        Assert.True(wall.PowerUp());
        Assert.Equal((2, 8), (wall.CurrentLevel, wall.CurrentHP));
        Assert.True(wall.PowerUp());
        // The second power-up raises the level, the third repairs to 10, and the fourth finds
        // nothing to do and returns false.
        Assert.Equal(10, wall.CurrentHP);
        Assert.False(wall.PowerUp());
    }

    [Fact]
    public void GooIsNeverSpentWhenNothingChanges()
    {
        Game game = Play.Started(1);
        game.CollectGoo();
        game.RightWall.PowerUp();
        game.WalkTo(game.RightWall.transform.position.x);
        game.Press(KeyCode.Space);
        // The wall is already at level 2 with full HP, so the press must change nothing and keep
        // the one goo.
        Assert.Equal((2, 10), (game.RightWall.CurrentLevel, game.RightWall.CurrentHP));
        Assert.Equal("1", game.Hud.GooLevelValue.text);

        game.WalkTo(0);
        game.Press(KeyCode.Space);
        game.Press(KeyCode.Space);
        Assert.Equal(1, game.Tower.CurrentLevel);
        // The first press builds the tower with the last goo, so the second, at 0 goo, summons
        // nothing.
        Assert.Empty(game.InLevel<FighterZombie>());
        Assert.Equal("0", game.Hud.GooLevelValue.text);
    }

    [Fact]
    public void AKnightsGraveIsPushedOutOfTheBandAroundTheTowerAndOnlyKnightsLeaveOne()
    {
        Game game = Play.Started(0);
        game.Level.graveStoneSpawnChance = 100;
        // A knight killed at -1.5 leaves its grave at -3 and one killed at 0 leaves it at 3, while
        // one killed at -5 keeps its place.
        foreach (var (x, graveX) in new[] { (-1.5f, -3f), (0f, 3f), (-5f, -5f) })
        {
            game.SpawnKnight(x).TakeDamage(null, 100);
            Assert.Contains(game.InLevel<GravestoneController>(), grave => grave.transform.position.x == graveX);
        }

        EventManager.TriggerSpawnFighterZombie();
        game.InLevel<FighterZombie>()[0].TakeDamage(null, 100);
        game.Level.graveStoneSpawnChance = 0;
        game.SpawnKnight(-8).TakeDamage(null, 100);
        // The zombie leaves no grave even at a chance of 100, and at chance 0 the knight leaves
        // none, so only the three from the loop remain.
        Assert.Equal(3, game.InLevel<GravestoneController>().Count);
    }

    [Fact]
    public void TheSecondDaysKnightsComeFromTheRight()
    {
        Game game = Play.Started(0);
        game.Wait(25);
        Assert.Empty(game.InLevel<EnemyBehavior>());
        Assert.True(game.Until(() => game.InLevel<EnemyBehavior>().Any(), 6));
        // After 25 seconds the first day's knights are gone; the next wave must arrive within 6
        // seconds and enter from x > 12.
        Assert.True(game.InLevel<EnemyBehavior>()[0].transform.position.x > 12);
    }

    [Fact]
    public void AMobSoundOverTheCapIsDroppedAndAFinishedOneFreesItsSlot()
    {
        Game game = Play.Started(0);
        game.Level.maxRandomMobSounds = 1;
        EventManager.TriggerSpawnFighterZombie();
        EventManager.TriggerSpawnFighterZombie();
        // With the game paused, the sound requests below are made by hand.
        EventManager.TriggerGamePaused();
        var zombies = game.InLevel<FighterZombie>();

        EventManager.TriggerMobRandomSoundRequest(zombies[0]);
        EventManager.TriggerMobRandomSoundRequest(zombies[1]);
        Assert.True(zombies[0].IsPlayingRandomSound());
        // With a cap of 1, the second request is dropped rather than queued.
        Assert.False(zombies[1].IsPlayingRandomSound());

        game.Wait(3.1f);
        Assert.False(zombies[0].IsPlayingRandomSound());
        // By 3.1 seconds the first sound has ended and freed its slot, so a new request succeeds.
        EventManager.TriggerMobRandomSoundRequest(zombies[1]);
        Assert.True(zombies[1].IsPlayingRandomSound());
    }

    [Fact]
    public void AStruckPlayerIsKnockedAwayFlashesAndIgnoresHitsForAWhile()
    {
        Game game = Play.Started(0);
        game.WalkTo(-5);
        game.Knight.GetComponent<EnemyBehavior>().AttackCooldownInSeconds = 0.25f;
        EnemyBehavior knight = game.SpawnKnight(-5.6f);
        Necromancer player = game.Player;

        // A knight 0.6 units left of the player with a 0.25-second cooldown must land a hit within
        // 0.5 seconds, turning the player's material red.
        Assert.True(game.Until(() => player.CurrentHP < 10, 0.5f));
        Assert.Equal(Color.red, player.GetComponent<SpriteRenderer>().material.color);
        game.Wait(0.2f);
        // The knockback must carry the player at least 0.5 units right of x = -5 within 0.2
        // seconds.
        Assert.True(player.transform.position.x > -4.5f);

        game.Wait(0.6f);
        // Although the knight is back in contact and off cooldown, HP stays at 9 for 0.8 seconds
        // after the hit, then the next hit takes it to 8.
        Assert.Equal(9, player.CurrentHP);
        Assert.True(player.transform.position.x - knight.transform.position.x < 1, "the knight is back in contact");
        Assert.True(game.Until(() => player.CurrentHP == 8, 0.5f));
    }
}
