/*
 * Plays the game as a player would, one test per job: menus, pause, walking and the camera, the
 * day and night cycle, knight waves, graves, spending goo on walls and the tower, and fighter
 * zombies. Each test starts from Play.NewGame or Play.Started, which clear the EventManager
 * singleton first. Tests then advance frames with Wait, Until, WalkTo, Press and Command and
 * assert on the scene. They share static state such as Time.timeScale and EventManager, which is
 * why the assembly turns off parallel test runs.
 */
using System.Linq;
using Assets.Scripts.StructureControllers;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test for each job of the game, played through the example's scene.
/// </summary>
public class JobTests
{
    [Fact]
    public void MenusSwitchViewsWithTheirMusicStartTheLevelAndQuit()
    {
        Game game = Play.NewGame();
        Assert.True(game.Controller.StartPanel.activeInHierarchy);
        Assert.True(game.Controller.TitleMusic.isPlaying);

        game.Press(Game.CreditsKey);
        Assert.True(game.Controller.CreditPanel.activeInHierarchy);
        Assert.True(game.Controller.CreditsMusic.isPlaying);
        Assert.False(game.Controller.TitleMusic.isPlaying);

        // Two Escape presses on the title view must change nothing: the start panel and title
        // music stay, and the level stays inactive.
        game.Press(Game.BackKey);
        game.Press(KeyCode.Escape);
        game.Press(KeyCode.Escape);
        Assert.True(game.Controller.StartPanel.activeInHierarchy);
        Assert.True(game.Controller.TitleMusic.isPlaying);
        Assert.False(game.Level.gameObject.activeInHierarchy);

        game.Command("start");
        Assert.True(game.Controller.GamePanel.activeInHierarchy);
        Assert.False(game.Controller.TitleMusic.isPlaying);
        // Starting lays out exactly graveSpawnMultiplier graves under the level.
        Assert.Equal(game.Level.graveSpawnMultiplier, game.InLevel<GravestoneController>().Count);

        game.Command("quit");
        Assert.False(game.Running);
    }

    [Fact]
    public void EscapePausesTimeAndMobsAndEscapeOrResumePlaysOn()
    {
        Game game = Play.NewGame();
        game.Command("start");
        // The first knight is given up to 11 seconds to appear; pausing is only checked once a mob
        // exists to be paused.
        Assert.True(game.Until(() => game.InLevel<EnemyBehavior>().Any(), 11));
        EnemyBehavior knight = game.InLevel<EnemyBehavior>()[0];

        game.Press(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.Controller.PausePanel.activeInHierarchy);
        // The paused flag is private to LevelObjectBase, so Play.IsPaused reads it by reflection.
        Assert.True(Play.IsPaused(knight));

        game.Press(KeyCode.Escape);
        Assert.True(game.Controller.GamePanel.activeInHierarchy);
        Assert.False(Play.IsPaused(knight));
        float x = knight.transform.position.x;
        game.Wait(0.2f);
        // Once unpaused, the knight moves right, so its x must grow within 0.2 seconds.
        Assert.True(knight.transform.position.x > x);

        game.Press(KeyCode.Escape);
        // The resume command must restore the same state as a second Escape, time scale 1
        // included.
        game.Command("resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(game.Controller.GamePanel.activeInHierarchy);
        Assert.False(Play.IsPaused(knight));
    }

    [Fact]
    public void TheAxisWalksTheNecromancerWithinBoundsAndTheCameraAndSkyTrailIt()
    {
        Game game = Play.NewGame();
        game.Command("start");
        Transform player = game.Player.transform;
        Animator animator = game.Player.GetComponent<Animator>();

        game.Command("right 0.6");
        // Walking right for 0.6 seconds must end near x = 3, which is about 5 units a second (3 /
        // 0.6); State 1 is the walking animation.
        Assert.Equal(3, player.position.x, 1);
        Assert.Equal(1, animator.GetInteger("State"));
        // After this short walk the camera has not yet moved from 0.
        Assert.Equal(0, game.Camera.transform.position.x);

        game.Command("right 5");
        // Five more seconds would carry the player far past the right edge, so this checks the
        // clamp between 16.5 and outerBounds.
        Assert.InRange(player.position.x, 16.5f, game.Player.outerBounds);
        // The camera now trails the player by 5 units, and the sky follows the camera exactly.
        Assert.Equal(player.position.x - 5, game.Camera.transform.position.x, 3);
        Assert.Equal(game.Camera.transform.position.x, game.Sky.transform.position.x);

        game.Command("left 0.1");
        Assert.True(game.Player.GetComponent<SpriteRenderer>().flipX);
        game.Command("wait 0.1");
        // A short wait with no input returns the animator to State 0.
        Assert.Equal(0, animator.GetInteger("State"));
    }

    [Fact]
    public void TheOrbArcsWhileTheSkyBlendsAndSunriseAndSunsetSwitchTheMusic()
    {
        Game game = Play.NewGame();
        game.Command("start");
        Assert.True(game.Music.nightLoop.isPlaying);
        float cloudX = game.Clouds[0].transform.position.x;

        game.Wait(5);
        // Five seconds into the night the orb stands at a local height of about 2.5, and the sky's
        // red is partway through its blend.
        Assert.Equal(2.5f, game.Orb.transform.localPosition.y, 1);
        Assert.InRange(game.Sky.color.r, 0.4f, 0.55f);
        Assert.True(game.Clouds[0].transform.position.x < cloudX);

        // Sunrise must come within another 5.5 seconds, about 10.5 seconds after start, which
        // matches the 11 seconds other tests allow for the first knight.
        Assert.True(game.Until(() => game.Music.dayIntro.isPlaying, 5.5f), "sunrise");
        Assert.True(game.Clouds[1].transform.position.x > 15, "the cloud past the left bound wraps to the right");
        Assert.False(game.Music.nightLoop.isPlaying);
        Assert.Equal(Color.yellow, game.Orb.GetComponent<SpriteRenderer>().color);
        // The day intro gives way to the day loop within 4.1 seconds, and only one of the three
        // tracks plays at a time.
        Assert.True(game.Until(() => game.Music.dayLoop.isPlaying, 4.1f));
        Assert.False(game.Music.dayIntro.isPlaying);
        Assert.False(game.Music.nightLoop.isPlaying);

        // Sunset follows within 6.1 seconds of the day loop starting, turning the orb white again
        // and going back to the night loop.
        Assert.True(game.Until(() => game.Music.nightLoop.isPlaying, 6.1f), "sunset");
        Assert.False(game.Music.dayLoop.isPlaying);
        Assert.Equal(Color.white, game.Orb.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void EachSunriseSendsFourKnightsToTheTowerAndAtSunsetTheyFleeLeavingNoGrave()
    {
        Game game = Play.NewGame();
        game.Command("start");
        Assert.True(game.Until(() => game.InLevel<EnemyBehavior>().Any(), 11));
        Assert.Contains(game.BattleCries, cry => cry.isPlaying);
        // With one knight already in, 3.5 spawn delays leave time for three more spawns plus half
        // a delay of margin, so exactly four knights are expected.
        game.Wait(game.Spawner.spawnDelayInSeconds * 3.5f);
        var knights = game.InLevel<EnemyBehavior>();
        Assert.Equal(4, knights.Count);
        // Every knight must have stopped between x = -20 and -12.5.
        Assert.All(knights, knight => Assert.True(knight.transform.position.x < -12.5f && knight.transform.position.x > -20));

        int graves = game.InLevel<GravestoneController>().Count;
        Assert.True(game.Until(() => game.Music.nightLoop.isPlaying, 7), "sunset");
        Assert.True(game.Until(() => !game.InLevel<EnemyBehavior>().Any(), 5));
        // Knights that flee at sunset leave the level without dying, so the grave count does not
        // change.
        Assert.Equal(graves, game.InLevel<GravestoneController>().Count);
    }

    [Fact]
    public void GravesGiveOneGooEachOnceAndGoHalfASecondLater()
    {
        Game game = Play.Started(2);
        var graves = game.InLevel<GravestoneController>();
        // Started(2) places one grave on each side of the tower, at least 3 units from 0.
        Assert.True(graves[0].transform.position.x >= 3 && graves[1].transform.position.x <= -3);

        game.WalkTo(graves[0].transform.position.x);
        // One extra frame after WalkTo lets the halo react to the player's new position.
        game.Wait(Engine.StepSeconds);
        Assert.True(graves[0].Halo.activeInHierarchy);
        game.Press(KeyCode.Space);
        // The second press on the same grave must not add a second goo.
        game.Press(KeyCode.Space);
        Assert.Equal("1", game.Hud.GooLevelValue.text);
        game.Wait(0.4f);
        Assert.True(graves[0] != null);
        game.Wait(0.2f);
        // The grave survives 0.4 seconds and is gone by 0.6, so it is destroyed about half a
        // second after being emptied; == null relies on Unity's destroyed-object test.
        Assert.True(graves[0] == null);
        game.Press(KeyCode.Space);
        // A press where the emptied grave stood gives nothing.
        Assert.Equal("1", game.Hud.GooLevelValue.text);
    }

    [Fact]
    public void GooRaisesAWallOrRepairsItWithTheBuildSound()
    {
        Game game = Play.Started(2);
        game.CollectGoo();
        WallController wall = game.RightWall;
        game.WalkTo(wall.transform.position.x);
        game.Wait(Engine.StepSeconds);
        Assert.True(wall.Halo.activeInHierarchy);

        game.Press(KeyCode.Space);
        // With two goo, the press lifts the wall to level 2 and spends one.
        Assert.Equal(2, wall.CurrentLevel);
        Assert.True(wall.buildSound.isPlaying);
        Assert.Equal("1", game.Hud.GooLevelValue.text);

        wall.TakeDamage(game.Player, 4);
        game.Press(KeyCode.Space);
        // After 4 damage, a press repairs the wall to full HP for the last goo.
        Assert.Equal(wall.MaxHP, wall.CurrentHP);
        Assert.Equal("0", game.Hud.GooLevelValue.text);

        wall.TakeDamage(game.Player, 4);
        game.Press(KeyCode.Space);
        // With no goo left the press does nothing, so HP stays at 10 - 4 = 6.
        Assert.Equal(6, wall.CurrentHP);
        Assert.Equal("0", game.Hud.GooLevelValue.text);

        game.WalkTo(8);
        Assert.False(wall.Halo.activeInHierarchy);
    }

    [Fact]
    public void GooBuildsTheTowerAndThenSummonsAFighterZombieAtZero()
    {
        Game game = Play.Started(2);
        game.CollectGoo();
        game.WalkTo(0);

        // At x = 0 the first press builds the tower to level 1.
        game.Press(KeyCode.Space);
        Assert.Equal(1, game.Tower.CurrentLevel);
        Assert.Equal("1", game.Hud.GooLevelValue.text);

        // Once the tower stands, the next press summons a fighter zombie at x ≈ 0 instead of
        // raising the tower, and it still costs one goo.
        game.Press(KeyCode.Space);
        FighterZombie zombie = Assert.Single(game.InLevel<FighterZombie>());
        Assert.Equal(0, zombie.transform.position.x, 1);
        Assert.Equal(1, game.Tower.CurrentLevel);
        Assert.Equal("0", game.Hud.GooLevelValue.text);
    }

    [Fact]
    public void KnightsStrikeOncePerCooldownAndAFighterZombieKillsOneWhichDropsAGrave()
    {
        Game game = Play.Started(2);
        // A spawn chance of 100 makes every knight killed drop a grave; the faster zombie reaches
        // the knights within the time allowed.
        game.Level.graveStoneSpawnChance = 100;
        game.Zombie.Speed = 6;
        game.CollectGoo();
        game.WalkTo(0);

        WallController wall = game.LeftWall;
        Assert.True(game.Until(() => wall.CurrentHP < wall.MaxHP, 15));
        EnemyBehavior knight = game.InLevel<EnemyBehavior>()[0];
        Assert.True(knight.GetComponent<Animator>().GetBool("KnightAttack"));
        Assert.True(knight.attackSound.isPlaying);
        int hp = wall.CurrentHP;
        game.Wait(0.5f);
        // No more damage in 0.5 seconds shows the knight's attack cooldown is longer than that.
        Assert.Equal(hp, wall.CurrentHP);

        // The first press builds the tower and the second summons the zombie, as in the tower
        // test.
        game.Press(KeyCode.Space);
        game.Press(KeyCode.Space);
        Assert.True(game.Until(() => game.InLevel<GravestoneController>().Any(grave => grave.transform.position.x < -10), 5),
            "the fighter zombie kills a knight, which drops a grave");
        // Of the four knights of the wave, the one killed leaves three.
        Assert.Equal(3, game.InLevel<EnemyBehavior>().Count);
    }

    [Fact]
    public void AFighterZombieThatKillsItsTargetFarFromZeroWandersOnFromThere()
    {
        Game game = Play.Started(0);
        game.Zombie.Speed = 6;
        // No graves and no goo, so the zombie is summoned straight through the event.
        EventManager.TriggerSpawnFighterZombie();
        FighterZombie zombie = game.InLevel<FighterZombie>()[0];
        EnemyBehavior knight = game.SpawnKnight(10);
        Assert.True(game.Until(() => knight == null, 4));
        float x = zombie.transform.position.x;
        Assert.True(x > 5);
        game.Wait(1);
        // A second later the zombie has moved more than 1 unit from where its target died.
        Assert.True(System.Math.Abs(zombie.transform.position.x - x) > 1);
    }

    [Fact]
    public void FighterZombiesAskForSoundsAndNoMoreThanTheCapPlayAtOnce()
    {
        Game game = Play.Started(0);
        game.Level.maxRandomMobSounds = 1;
        for (int i = 0; i < 3; i++)
            EventManager.TriggerSpawnFighterZombie();

        int most = 0;
        for (int frame = 0; frame < 600; frame++)
        {
            game.Wait(Engine.StepSeconds);
            most = System.Math.Max(most, game.InLevel<FighterZombie>().Count(zombie => zombie.IsPlayingRandomSound()));
        }
        // Over 600 frames at least one zombie plays a random sound, and with a cap of 1 never two
        // at once.
        Assert.Equal(1, most);
    }
}
