/*
 * Registers three scenes in build order, Loader at 0, MainMenu at 1 and MainScene at 2, each as a
 * method that builds that scene's objects. MainScene builds the player first, then the buildings,
 * Santa, speech canvases, pools, props and boss, then the wave spawner, and the level manager
 * last. Later pieces take references to earlier ones: the spawner gets the boss, and the level
 * manager gets the spawner and Santa. All screen UI sits under one HUD object, and several objects
 * copy or point at Prefabs fields, so Prefabs.Create must already have run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>The three scenes in build order, each as the code that builds its objects.</summary>
    static class Scenes
    {
        public static void Register()
        {
            // Add order fixes each scene's index; Host loads index 0.
            World.Scenes.Add(("Loader", Loader));
            World.Scenes.Add(("MainMenu", MainMenu));
            World.Scenes.Add(("MainScene", MainScene));
        }

        static void Loader() => Obj("Downloader").With<DownloadObbExample>();

        /// <summary>
        /// Shared by MainMenu and MainScene, so each of those scenes has its own loading panel.
        /// </summary>
        static void LoadingPanel()
        {
            var go = Obj("LoadingPanel");
            var panel = Obj("LoadingPanels", go.transform);
            var bar = Obj("LoadingBar", panel.transform);
            go.With<LoadingPanel>(l => { l.LoadingPanels = panel; l.LoadingBar = bar.transform; });
        }

        static void MainMenu()
        {
            LoadingPanel();
            var go = Obj("MainMenuManager");
            var menu = go.With<MainMenuManager>();
            menu.DifficultySelector = Obj("Difficulty", go.transform).With<Dropdown>();
            // The listener discards the new index and calls SetDifficulty with no argument.
            menu.DifficultySelector.onValueChanged.AddListener(_ => menu.SetDifficulty());
            menu.AudioSwitch = Obj("Audio", go.transform).With<Toggle>();
            menu.AudioSwitch.onValueChanged.AddListener(_ => menu.OnAudioSwitch());
            menu.AudioImage = Img("AudioImage", go.transform);
            menu.AudioOn = Sprite("AudioOn");
            menu.AudioOff = Sprite("AudioOff");
            // Play is always active, so "click Play" reaches menu.Play.
            Btn("Play", go.transform, menu.Play);
        }

        static void MainScene()
        {
            LoadingPanel();
            var hud = Obj("HUD").transform;
            var player = Player(hud);

            var buildings = new[] { (-10f, -6f), (-12f, 0f), (-10f, 6f) };
            // Indices start at 1, giving Building1 to Building3 at the listed x and z.
            for (int i = 0; i < buildings.Length; i++) Building(i + 1, buildings[i].Item1, buildings[i].Item2, hud);

            var santaSpot = Obj("SantaPosition", null, -8, 0, 0);
            // Santa starts inactive at x -14; the target position is at x -8.
            var santa = Obj("LastSanta", null, -14, 0, 0, active: false);
            santa.Sphere(0.5f, 1f);
            santa.With<NavMeshAgent>(a => { a.speed = 2; a.stoppingDistance = 0.2f; });
            // Santa's bar is a Filled image parented straight to Santa, not under the HUD.
            santa.With<LastSanta>(s => { s.MaxHealth = 200; s.SantaPosition = santaSpot.transform; s.HealthBar = Bar("SantaHealth", santa.transform); });

            var enemySpeech = Obj("EnemySpeech");
            enemySpeech.transform.localScale = new Vector3(0, 1, 1);
            enemySpeech.With<EnemySpeech>(s => { s.Text = Tmp("EnemySpeechText", enemySpeech.transform); s.Quotes = new List<string> { "Enemy quote 1", "Enemy quote 2", "Enemy quote 3" }; });
            var santaSpeech = Obj("SantaSpeech");
            santaSpeech.transform.localScale = new Vector3(0, 1, 1);
            santaSpeech.With<SantaSpeechCanvas>(s => { s.Text = Tmp("SantaSpeechText", santaSpeech.transform); s.Quotes = new List<string> { "Santa reply 1", "Santa reply 2", "Santa reply 3" }; });

            Obj("SnowballPool").With<SnowballPool>(p => p.ObjectToPool = Prefabs.Snowball);
            // The pickup pool draws from the three pickup prefabs in this order.
            Obj("PickupPool").With<PickupPool>(p => p.ObjectList = new List<GameObject> { Prefabs.HealthPack, Prefabs.ShotgunPickup, Prefabs.GrenadePickup });
            Obj("BloodDecalPool").With<BloodDecalPool>(p => p.DecalPrefab = Prefabs.Decal);
            Obj("SplatDeathPool").With<SplatDeathPool>(p => p.DeathToPool = Prefabs.Splat);

            var minimap = Obj("MinimapCamera", null, 0, 30, 0);
            minimap.With<Camera>();
            minimap.With<AspectRatioSetter>(a => { a.Ratio = 1; a.Rect = new Rect(0.75f, 0, 0.25f, 0.25f); });
            minimap.With<DummyEffect>();

            var crate = Obj("Crate", null, -3, 0, 0);
            crate.Body(drag: 2);
            crate.Sphere(0.6f, 0.6f);
            // Crate has no parent, so Show lists it as a Body.
            crate.With<DynamicObject>();
            // Two pickups are built directly in the scene, at z 4 and z -4, with the same settings
            // as their prefabs.
            Prefabs.Pickup("HealthPack", null, 0, 4).With<HealthPackPickup>(h => { h.HealthAmount = 30; h.PickupClip = Clip("Heal"); });
            Prefabs.Pickup("ShotgunPickup", null, 0, -4).With<WeaponPickup>(w => { w.WeaponIndex = 1; w.PickupClip = Clip("Reload"); });

            var boss = Boss();
            var waver = Spawner(boss, hud);
            Level(waver, santa, hud);
        }

        static PlayerController Player(Transform hud)
        {
            var go = Obj("Player");
            // The controller's center is raised 1, so its half-meter radius sits above the feet.
            go.With<CharacterController>(c => { c.radius = 0.5f; c.center = new Vector3(0, 1, 0); });
            var gfx = Obj("Gfx", go.transform);
            var animator = gfx.With<Animator>();
            // The IK component is added but starts disabled.
            gfx.With<IKManager>(k => k.enabled = false);
            var body = Obj("Body", gfx.transform, 0, 1);
            var aim = Obj("Aim", go.transform);
            var aimCanvas = Obj("AimCanvas", go.transform).With<Canvas>();
            var steps = Particles("FootSteps", go.transform);

            var rig = Obj("CameraRig", go.transform);
            rig.With<CameraController>(c => { c.Aim = aim.transform; c.Distance = 3; c.Damp = 4; });
            // The camera sits 15 up and 8 back from the rig and carries the MainCamera tag.
            var cam = Obj("Main Camera", rig.transform, 0, 15, -8);
            cam.tag = "MainCamera";
            cam.With<Camera>();

            var quote = Obj("PlayerQuote", go.transform, 0, 2.5f);
            quote.transform.localScale = Vector3.zero;
            quote.With<QuotesManager>(q => { q.FollowSpeed = 5; q.Text = Txt("PlayerQuoteText", quote.transform); q.Quotes = new List<string> { "Player quote 1", "Player quote 2", "Player quote 3" }; });

            var weapons = Obj("Weapons", body.transform);
            var manager = weapons.With<WeaponManager>();
            // Only the pistol starts active; the shotgun and launcher are created inactive.
            var pistol = Weapon<Pistol>("Pistol", weapons.transform, true);
            pistol.InfiniteAmmo = true; pistol.ShotRange = 30; pistol.Damage = 25; pistol.CritChange = 10; pistol.FireRate = 0.25f;
            pistol.DefaultImpact = Prefabs.Impact;
            (pistol.Particles, pistol.SparkParticles, pistol.ShotPosition, pistol.MyGfxDrop, pistol.RightIk, pistol.LeftIk) = Parts(pistol.transform);
            pistol.ShotClip = Clip("PistolShot");
            var shotgun = Weapon<Shotgun>("Shotgun", weapons.transform, false);
            shotgun.MaxAmmo = 8; shotgun.ShotCount = 6; shotgun.ShotRadius = 8; shotgun.Damage = 15; shotgun.CritChange = 10; shotgun.FireRate = 0.7f;
            shotgun.bulletPrefab = Prefabs.Pellet; shotgun.DefaultImpact = Prefabs.Impact; shotgun.Type = global::Weapon.WeaponType.Shotgun;
            (shotgun.Particles, shotgun.SparkParticles, shotgun.ShotPosition, shotgun.MyGfxDrop, shotgun.RightIk, shotgun.LeftIk) = Parts(shotgun.transform);
            shotgun.ShotClip = Clip("ShotgunShot");
            var launcher = Weapon<GrenadeLauncher>("GrenadeLauncher", weapons.transform, false);
            launcher.MaxAmmo = 5; launcher.Damage = 60; launcher.CritChange = 10; launcher.FireRate = 1; launcher.RandomPitch = 0.1f;
            launcher.bulletPrefab = Prefabs.Grenade; launcher.Type = global::Weapon.WeaponType.GrenadeLauncher;
            (launcher.Particles, launcher.SparkParticles, launcher.ShotPosition, launcher.MyGfxDrop, launcher.RightIk, launcher.LeftIk) = Parts(launcher.transform);
            launcher.ShotClip = Clip("GrenadeShot");

            // The list order sets the indices: pistol 0, shotgun 1, launcher 2. The WeaponPickup
            // indices in Prefabs (shotgun 1, grenade 2) and the Weapon0 to Weapon2 buttons rely on
            // it.
            manager.WeaponList = new global::Weapon[] { pistol, shotgun, launcher };
            manager.WeaponButtons = new Button[3];
            manager.WeaponIcons = new Image[3];
            manager.WeaponsLoaderGui = new Image[3];
            manager.WeaponIconSource = new List<Sprite>();
            manager.WeaponIconSelected = new List<Sprite>();
            for (int i = 0; i < 3; i++)
            {
                // A copy per pass is needed because the for variable is shared across lambdas;
                // without it every button would call EquipWeapon(3).
                int index = i;
                manager.WeaponButtons[i] = Btn("Weapon" + i, hud, () => manager.EquipWeapon(index));
                // The icon Image goes on the button's own object.
                manager.WeaponIcons[i] = manager.WeaponButtons[i].gameObject.With<Image>();
                // Each ammo gauge is a Filled bar on the HUD, so Show lists it as Bar Ammo0 to
                // Ammo2.
                manager.WeaponsLoaderGui[i] = Bar("Ammo" + i, hud);
                manager.WeaponIconSource.Add(Sprite("Weapon" + i));
                manager.WeaponIconSelected.Add(Sprite("Weapon" + i + "Selected"));
            }

            go.With<FootStepSystem>(f => { f.ClipList = new[] { Clip("Step1"), Clip("Step2") }; f.StepLenght = 1.5f; });
            return go.With<PlayerController>(p =>
            {
                p.MaxHealth = 100; p.MovementSpeed = 5; p.RotationSpeed = 10; p.MaxStepHeight = 0.5f;
                p.BodyHolder = body.transform; p.AimPosition = aim.transform; p.CharacterGfx = gfx.transform;
                p.PlayerAnimator = animator; p.FootStepParticles = steps; p.myBlood = Prefabs.PlayerBlood; p.AimCanvas = aimCanvas;
                // Both health bars are Filled images on the HUD.
                p.HealthBar = Bar("PlayerHealth", hud); p.HealthBarCircle = Bar("PlayerHealthCircle", hud);
            });
        }

        static T Weapon<T>(string name, Transform parent, bool active) where T : global::Weapon
        {
            var go = Obj(name, parent, active: active);
            // The Animator is added before the weapon component, so it is already on the object
            // when the weapon component is added.
            go.With<Animator>();
            return go.With<T>();
        }

        /// <summary>A weapon's particles, shot position, dropped graphic and hand targets.</summary>
        static (ParticleSystem, ParticleSystem, Transform, GameObject, Transform, Transform) Parts(Transform t) =>
            (Particles("Flash", t), Particles("Sparks", t), Obj("ShotPosition", t, 0, 0, 0.8f).transform,
                Obj(t.name + "Drop", t, 0, 0, 0.5f, active: false), Obj("RightHand", t, 0.2f, 0, 0.4f).transform, Obj("LeftHand", t, -0.1f, 0, 0.6f).transform);

        static void Building(int index, float x, float z, Transform hud)
        {
            var go = Obj("Building" + index, null, x, 0, z);
            var effects = new List<GameObject>();
            foreach (var name in new[] { "Ruins", "Fire", "Smoke" })
            {
                var e = Obj(name, go.transform, active: false);
                e.With<ParticleSystem>();
                effects.Add(e);
            }
            for (int i = 0; i < 2; i++)
            {
                // Two locators per building, 2 along x and 1.5 either side in z. The names join
                // both numbers, so Building2 gets Locator20 and Locator21.
                var locator = Obj("Locator" + index + i, go.transform, 2, 0, i == 0 ? -1.5f : 1.5f);
                locator.Sphere(1f, 1f);
                locator.With<BuildingLocator>();
            }
            // The icon bar goes on the HUD and the health bar on the building itself, and the
            // three damage effects start inactive.
            go.With<Building>(b => { b.MaxHealth = 300; b.MyIcon = Bar("BuildingIcon" + index, hud); b.HealthBar = Bar("BuildingHealth" + index, go.transform); b.DamageLevelEffects = effects; });
        }

        static GameObject Boss()
        {
            // The boss starts inactive at x 20, beyond the spawn points.
            var go = Obj("Boss", null, 20, 0, 0, active: false);
            go.Sphere(0.8f, 1.5f);
            go.With<NavMeshAgent>(a => { a.speed = 3; a.stoppingDistance = 3; a.radius = 0.8f; });
            go.Anim(("MeleeAttack", 0.5f, "StartMeleeAttack"), ("MeleeAttack", 1f, "EndMeleeAttack"),
                ("Charge", 0.3f, "SaveCharge"), ("Charge", 1f, "StartCharge"),
                ("ThrowGifts", 0.5f, "StartAttack3"), ("ThrowGifts", 1f, "EndAttack3"));
            var source = go.With<AudioSource>();
            go.With<RandomBossSound>(r => { r.clips = new List<AudioClip> { Clip("BossTaunt1"), Clip("BossTaunt2") }; r.DeathClip = Clip("BossDeath"); r.source = source; });
            var melee = Obj("MeleeTrigger", go.transform);
            // Built with With<Collider> rather than Sphere because its center is pushed 1.5
            // forward in z.
            var meleeCollider = melee.With<Collider>(c => { c.radius = 2; c.center = new Vector3(0, 1, 1.5f); c.isTrigger = true; c.enabled = false; });
            melee.With<DamageTrigger>(d => d.Damage = 20);
            var charge = Obj("ChargeTrigger", go.transform);
            // Both damage triggers start disabled and are handed to the boss below.
            var chargeCollider = charge.Sphere(1.5f, 1f, trigger: true, enabled: false);
            charge.With<DamageTrigger>(d => d.Damage = 30);
            var canvas = Obj("HealthCanvas", go.transform, 0, 3.5f);
            canvas.With<Canvas>();
            canvas.With<Billboard>();
            var bar = Bar("BossHealth", canvas.transform);
            go.With<Boss>(b =>
            {
                b.HealthBar = bar; b.RangedAttackRange = 12; b.Flames = Particles("Flames", go.transform, 1);
                b.PackPrefab = Prefabs.Pack; b.PackShotPosition = Obj("PackShotPosition", go.transform, 0, 2, 1).transform; b.PackCounter = 3;
                b.DamageTrigger = meleeCollider; b.ChargeTrigger = chargeCollider;
                // The particles are created first, so their objects exist, and then deactivated.
                b.DeathParticles = Particles("DeathParticles", go.transform).gameObject; b.DeathParticles.SetActive(false);
                b.DieParticles = Particles("DieParticles", go.transform).gameObject; b.DieParticles.SetActive(false);
                b.ChargeLocator = Obj("ChargeLocator", go.transform, active: false);
                b.MinimapIcon = Img("MinimapIcon", go.transform);
                b.MaxHealth = 400; b.Damage = 20; b.MovementSpeed = 3; b.ScoreValue = 1000;
            });
            return go;
        }

        static WaveSpawner Spawner(GameObject boss, Transform hud)
        {
            var go = Obj("WaveSpawner");
            // Three spawn points between x 15 and 20.
            var points = new[] { Obj("SpawnPoint1", go.transform, 15, 0, -3).transform, Obj("SpawnPoint2", go.transform, 18, 0, 0).transform, Obj("SpawnPoint3", go.transform, 20, 0, 3).transform };
            var powerUps = Obj("PowerUpCanvas", hud);
            powerUps.transform.localScale = new Vector3(0, 1, 1);
            var enemies = new[] { Prefabs.Golem.transform, Prefabs.Snowman.transform };
            return go.With<WaveSpawner>(w =>
            {
                w.Loop = false; w.BellsSource = go.With<AudioSource>(); w.NextWaveText = Tmp("NextWave", hud); w.PowerUpCanvas = powerUps; w.Boss = boss;
                w.spawnPoints = points; w.timeBetweenWaves = 5;
                // Every wave draws from both enemy prefabs. Counts of 3, 3 and 4 make 10 enemies
                // before the boss, with 5 seconds between waves, and Loop false.
                w.waves = new[]
                {
                    new WaveSpawner.Wave { name = "Wave 1", enemy = enemies, count = 3, rate = 2 },
                    new WaveSpawner.Wave { name = "Wave 2", enemy = enemies, count = 3, rate = 1 },
                    new WaveSpawner.Wave { name = "Wave 3", enemy = enemies, count = 4, rate = 1.5f },
                };
            });
        }

        static void Level(WaveSpawner waver, GameObject santa, Transform hud)
        {
            var go = Obj("LevelManager");
            var level = go.With<LevelManager>();
            // The game-over panel starts inactive and at zero scale.
            var panel = Obj("GameOverPanel", null, active: false);
            panel.transform.localScale = Vector3.zero;
            level.GameOverPanel = panel;
            level.TotalScoreText = Tmp("Score", hud);
            level.ScorePrinterText = Tmp("ScorePrinter", hud);
            level.WaveInfoPrinter = Tmp("WaveInfo", hud);
            level.Waver = waver;
            level.KillsTextMenu = Txt("Kills", panel.transform);
            level.ScoreTextMenu = Txt("ScoreMenu", panel.transform);
            level.BestScoreTextMenu = Txt("BestScore", panel.transform);
            level.RestartButton = Btn("Restart", panel.transform, level.Restart).gameObject;
            // Continue calls the same Restart as the Restart button, but starts hidden.
            level.ContinueButton = Btn("Continue", panel.transform, level.Restart, active: false).gameObject;
            Btn("MainMenu", panel.transform, level.LoadMainMenu);
            level.ClosePauseButton = Btn("ClosePause", panel.transform, level.HidePauseCanvas);
            Btn("Pause", hud, level.ShowPauseCanvas);
            level.LastSanta = santa;
            // Each scene builds its own "Audio" toggle, so "click Audio" flips whichever scene is
            // loaded.
            level.AudioSwitch = Obj("Audio", hud).With<Toggle>();
            level.AudioSwitch.onValueChanged.AddListener(_ => level.OnAudioSwitch());
            level.AudioImage = Img("AudioImage", hud);
            level.AudioOn = Sprite("AudioOn");
            level.AudioOff = Sprite("AudioOff");
        }
    }
}
