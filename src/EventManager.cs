/*
 * A process-wide singleton hub in which each event has a private multicast delegate and a static
 * Subscribe, Unsubscribe and Trigger trio, so publishers and listeners only use the static
 * methods, never references to each other. The instance is created lazily on the first static
 * call. Trigger runs every subscribed handler synchronously, in subscription order, before
 * returning, so a listener can reply within the same call, as LevelController does by calling
 * SearchComplete during SeekEnemy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


//An event handler that when subscribed to and used a a singleton, will
//act as the communication hub for widely distributed GameObject communication
// and abstract away most need to track reference to those objects
public class EventManager
{
    /// <summary>
    /// Lock object used only while creating the instance.
    /// </summary>
    private static object syncRoot = new object();
    private static EventManager instance;

    #region Delegates

    public delegate void ObjectDestroyedHandler(LevelObjectBase obj);

    /// <summary>
    /// Carries the dying mob's x-position and faction; LevelController uses both to decide on a new
    /// gravestone after human deaths.
    /// </summary>
    public delegate void MobDeathHandler(float xPosition, LevelObjectFaction faction);

    /// <summary>
    /// Asks a central listener for permission to play a mob's random sound; LevelController calls
    /// PlayRandomSound on the mob only while under its concurrency cap.
    /// </summary>
    public delegate void MobRandomSoundRequestHandler(MobBase mob);

    public delegate void MobRandomSoundCompleteHandler();

    /// <summary>
    /// The handler is expected to answer by calling zombie.SearchComplete, with null when no target
    /// exists.
    /// </summary>
    public delegate void SeekEnemyHandler(FighterZombie zombie);

    public delegate void SpawnFighterZombieHandler();

    public delegate void GooLevelChangedHandler(int newLevel);

    public delegate void SunsetHandler();

    public delegate void SunriseHandler();

    public delegate void PlayerMovedHandler(float position);

    public delegate void CameraMovedHandler(float position);

    public delegate void GamePausedHandler();

    public delegate void GameResumedHandler();

    #endregion Delegates

    #region Events

    /// <summary>
    /// Each field is null until its first subscription and becomes null again when the last handler
    /// is removed.
    /// </summary>
    private ObjectDestroyedHandler objectDestroyedAction;

    private MobDeathHandler mobDeathAction;

    private MobRandomSoundRequestHandler mobRandomSoundRequestAction;

    private MobRandomSoundCompleteHandler mobRandomSoundCompleteAction;

    private SeekEnemyHandler seekEnemyAction;

    private SpawnFighterZombieHandler spawnFighterZombieAction;

    private GooLevelChangedHandler gooLevelChangedAction;

    private SunsetHandler sunsetAction;

    private SunriseHandler sunriseAction;

    private PlayerMovedHandler playerMovedAction;

    private CameraMovedHandler cameraMovedAction;

    private GamePausedHandler gamePausedAction;
    private GameResumedHandler gameResumedAction;

    #endregion Events

    #region Properties

    private EventManager()
    {
    }

    public static EventManager Instance
    {
        get
        {
            // Double-checked locking: the outer test avoids the lock once the instance exists, and
            // the inner test stops two threads that both saw null from each creating one.
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new EventManager();
                        instance.Init();
                    }
                }
            }

            return instance;
        }
    }

    #endregion Properties

    #region Methods

    private void Init()
    {
    }

    public static void SubscribeObjectDestroyed(ObjectDestroyedHandler handler)
    {
        // Adding the same handler twice makes it run twice per trigger; subscribers in this code
        // do so from Awake or Init.
        Instance.objectDestroyedAction += handler;
    }

    public static void UnsubscribeObjectDestroyed(ObjectDestroyedHandler handler)
    {
        // Removes the last handler matching by target and method, so a newly built delegate for
        // the same method works; removing one never added changes nothing.
        Instance.objectDestroyedAction -= handler;
    }

    public static void TriggerObjectDestroyed(LevelObjectBase obj)
    {
        // Invoking a null delegate throws, so triggers with no listeners are skipped.
        if (Instance.objectDestroyedAction != null)
        {
            // An exception in one handler stops the handlers after it and reaches the caller.
            Instance.objectDestroyedAction(obj);
        }
    }

    public static void SubscribeMobDeath(MobDeathHandler handler)
    {
        Instance.mobDeathAction += handler;
    }

    public static void UnsubscribeMobDeath(MobDeathHandler handler)
    {
        Instance.mobDeathAction -= handler;
    }

    public static void TriggerMobDeath(float xPosition, LevelObjectFaction faction)
    {
        if (Instance.mobDeathAction != null)
        {
            // For example, a human dying at x = 1.5 reaches LevelController, which, if it spawns a
            // grave, moves it to x = 3 to keep clear of the tower.
            Instance.mobDeathAction(xPosition, faction);
        }
    }

    public static void SubscribeMobRandomSoundRequest(MobRandomSoundRequestHandler handler)
    {
        Instance.mobRandomSoundRequestAction += handler;
    }

    public static void UnsubscribeMobRandomSoundRequest(MobRandomSoundRequestHandler handler)
    {
        Instance.mobRandomSoundRequestAction -= handler;
    }

    public static void TriggerMobRandomSoundRequest(MobBase mob)
    {
        if (Instance.mobRandomSoundRequestAction != null)
        {
            // If the cap is reached nothing plays and the mob's busy flag stays false, so it may
            // ask again on a later frame.
            Instance.mobRandomSoundRequestAction(mob);
        }
    }

    public static void SubscribeMobRandomSoundComplete(MobRandomSoundCompleteHandler handler)
    {
        Instance.mobRandomSoundCompleteAction += handler;
    }

    public static void UnsubscribeMobRandomSoundComplete(MobRandomSoundCompleteHandler handler)
    {
        Instance.mobRandomSoundCompleteAction -= handler;
    }

    public static void TriggerMobRandomSoundComplete()
    {
        if (Instance.mobRandomSoundCompleteAction != null)
        {
            Instance.mobRandomSoundCompleteAction();
        }
    }

    public static void SubscribeSeekEnemy(SeekEnemyHandler handler)
    {
        Instance.seekEnemyAction += handler;
    }

    public static void UnsubscribeSeekEnemy(SeekEnemyHandler handler)
    {
        Instance.seekEnemyAction -= handler;
    }

    public static void TriggerSeekEnemy(FighterZombie zombie)
    {
        if (Instance.seekEnemyAction != null)
        {
            // By the time this returns, a listener that answered has already cleared the zombie's
            // searchingForEnemies flag.
            Instance.seekEnemyAction(zombie);
        }
    }

    public static void SubscribeSpawnFighterZombie(SpawnFighterZombieHandler handler)
    {
        Instance.spawnFighterZombieAction += handler;
    }

    public static void UnsubscribeSpawnFighterZombie(SpawnFighterZombieHandler handler)
    {
        Instance.spawnFighterZombieAction -= handler;
    }

    public static void TriggerSpawnFighterZombie()
    {
        if (Instance.spawnFighterZombieAction != null)
        {
            Instance.spawnFighterZombieAction();
        }
    }

    public static void SubscribeGooLevelChanged(GooLevelChangedHandler handler)
    {
        Instance.gooLevelChangedAction += handler;
    }

    public static void UnsubscribeGooLevelChanged(GooLevelChangedHandler handler)
    {
        Instance.gooLevelChangedAction -= handler;
    }

    public static void TriggerGooLevelChanged(int newLevel)
    {
        if (Instance.gooLevelChangedAction != null)
        {
            Instance.gooLevelChangedAction(newLevel);
        }
    }

    public static void SubscribeSunset(SunsetHandler handler)
    {
        Instance.sunsetAction += handler;
    }

    public static void UnsubscribeSunset(SunsetHandler handler)
    {
        Instance.sunsetAction -= handler;
    }

    public static void TriggerSunset()
    {
        if (Instance.sunsetAction != null)
        {
            // Fired by the sky cycle when the orb finishes a day arc; knights switch to fleeing.
            Instance.sunsetAction();
        }
    }

    public static void SubscribeSunrise(SunriseHandler handler)
    {
        Instance.sunriseAction += handler;
    }

    public static void UnsubscribeSunrise(SunriseHandler handler)
    {
        Instance.sunriseAction -= handler;
    }

    public static void TriggerSunrise()
    {
        if (Instance.sunriseAction != null)
        {
            Instance.sunriseAction();
        }
    }

    public static void SubscribePlayerMoved(PlayerMovedHandler handler)
    {
        Instance.playerMovedAction += handler;
    }

    public static void UnsubscribePlayerMoved(PlayerMovedHandler handler)
    {
        Instance.playerMovedAction -= handler;
    }

    public static void TriggerPlayerMoved(float position)
    {
        if (Instance.playerMovedAction != null)
        {
            // CameraFollow listens here and rebroadcasts through CameraMoved only when it actually
            // shifts the camera.
            Instance.playerMovedAction(position);
        }
    }

    public static void SubscribeCameraMoved(CameraMovedHandler handler)
    {
        Instance.cameraMovedAction += handler;
    }

    public static void UnsubscribeCameraMoved(CameraMovedHandler handler)
    {
        Instance.cameraMovedAction -= handler;
    }

    public static void TriggerCameraMoved(float position)
    {
        if (Instance.cameraMovedAction != null)
        {
            Instance.cameraMovedAction(position);
        }
    }

    public static void SubscribeGamePaused(GamePausedHandler handler)
    {
        Instance.gamePausedAction += handler;
    }

    public static void UnsubscribeGamePaused(GamePausedHandler handler)
    {
        Instance.gamePausedAction -= handler;
    }

    public static void TriggerGamePaused()
    {
        if (Instance.gamePausedAction != null)
        {
            // Every level object sets its paused flag here; mobs skip their whole Update while it
            // is set.
            Instance.gamePausedAction();
        }
    }

    public static void SubscribeGameResumed(GameResumedHandler handler)
    {
        Instance.gameResumedAction += handler;
    }

    public static void UnsubscribeGameResumed(GameResumedHandler handler)
    {
        Instance.gameResumedAction -= handler;
    }

    public static void TriggerGameResumed()
    {
        if (Instance.gameResumedAction != null)
        {
            Instance.gameResumedAction();
        }
    }

    #endregion Methods
}
