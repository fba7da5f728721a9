/*
 * Zombie-faction wall structure built on the shared structure logic. Its Awake runs Init, and the
 * build sound is played on every PowerUp call, before the base method decides whether an upgrade
 * or repair happens. Damage goes through the base class and is then logged with the resulting
 * level, HP and destroyed flag.
 */
using UnityEngine;

namespace Assets.Scripts.StructureControllers
{
    class WallController : StructureController
    {
        public AudioSource buildSound;
        public override LevelObjectFaction ObjectFaction => LevelObjectFaction.Zombie;

        public override LevelObjectType ObjectType => LevelObjectType.Wall;

        public void Awake()
        {
            Init();
        }

        public override void Init()
        {
            base.Init();
            // Active is set to false after the base Init has already rendered the halo, so the
            // halo state is not re-rendered here.
            Active = false;
        }

        public override bool PowerUp()
        {
            // The sound plays even when base.PowerUp returns false.
            buildSound.Play();
            return base.PowerUp();
        }

        public override bool PlayerAction(Necromancer player)
        {
            return base.PlayerAction(player);

        }

        public override void TakeDamage(LevelObjectBase source, int dmg)
        {
            base.TakeDamage(source, dmg);
            Debug.Log($"{name}: Taking Damage - Level={CurrentLevel}  HP={CurrentHP} Destroyed={Destroyed}");
        }

        // Update is called once per frame
        public void Update()
        {

        }
    }
}
