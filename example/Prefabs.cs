/*
 * Creates every prefab once under an inactive root that survives scene loads, and keeps them in
 * static fields that scene code and pools copy from. The effects come first because projectiles
 * and enemies link to them. Each enemy gets its shared parts from Enemy before GolemParts or
 * SnowmanParts adds the type-specific components. Resources then registers, by name, the assets
 * the elite modifiers load. Create must run before any scene that reads these fields is built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static Example.Build;

namespace Example
{
    /// <summary>The prefabs and the Resources, kept under one inactive root that outlives scene loads.</summary>
    static class Prefabs
    {
        /// <summary>
        /// Null until Create runs.
        /// </summary>
        public static Transform Root;
        public static GameObject Blood, SnowBits, PlayerBlood, Impact, Pellet, Grenade, Snowball, HealthPack, ShotgunPickup,
            GrenadePickup, Golem, Snowman, Pack, SnowmanBlast, Decal, Splat;

        public static void Create()
        {
            var root = Obj("Prefabs");
            // The root is deactivated and kept across loads before anything is added, so every
            // prefab below starts under an inactive parent.
            root.SetActive(false);
            Object.DontDestroyOnLoad(root);
            Root = root.transform;

            Blood = Effect("Blood", Root, 2f);
            SnowBits = Effect("SnowBits", Root, 2f);
            PlayerBlood = Effect("PlayerBlood", Root, 2f);
            Impact = Effect("Impact", Root, 1f);
            Splat = Effect("Splat", Root, 3f);

            Pellet = Obj("Pellet", Root);
            // Pellets are kinematic triggers, so they register hits without being pushed by
            // physics.
            Pellet.With<ShotGunBullet>(b => { b.Speed = 30; b.Distance = 12; b.Type = Weapon.WeaponType.Shotgun; });
            Pellet.Sphere(0.1f, 0, trigger: true);
            Pellet.Body(kinematic: true);

            Grenade = Obj("Grenade", Root);
            var grenadeGfx = Obj("Gfx", Grenade.transform);
            // The explosion child starts inactive, while Gfx stays active.
            var blast = Obj("Explosion", Grenade.transform, active: false);
            blast.With<ParticleSystem>();
            blast.With<ParticleStarter>();
            Grenade.With<Grenade>(g => { g.ExplosionRange = 4; g.Damage = 60; g.Duration = 1.5f; g.Force = 600; g.Gfx = grenadeGfx; g.ExplosionGfx = blast; g.Type = Weapon.WeaponType.GrenadeLauncher; });
            Grenade.Body(drag: 1);
            Grenade.Sphere(0.2f);

            Snowball = Obj("Snowball", Root);
            Snowball.With<SnowballBall>(s => { s.ShotForce = 750; s.ImpactEffect = Impact; s.ImpactClip = Clip("SnowballHit"); s.Damage = 10; });
            Snowball.Body();
            Snowball.Sphere(0.25f);

            // Placed at the root's origin, since the x and z arguments are zero.
            HealthPack = Pickup("HealthPack", Root, 0, 0);
            HealthPack.With<HealthPackPickup>(h => { h.HealthAmount = 30; h.PickupClip = Clip("Heal"); });
            ShotgunPickup = Pickup("ShotgunPickup", Root, 0, 0);
            ShotgunPickup.With<WeaponPickup>(w => { w.WeaponIndex = 1; w.PickupClip = Clip("Reload"); });
            GrenadePickup = Pickup("GrenadePickup", Root, 0, 0);
            GrenadePickup.With<WeaponPickup>(w => { w.WeaponIndex = 2; w.PickupClip = Clip("Reload"); });

            SnowmanBlast = Obj("SnowmanBlast", Root);
            SnowmanBlast.With<ParticleSystem>();
            SnowmanBlast.With<AudioSource>(a => a.clip = Clip("Blast"));
            SnowmanBlast.With<RandomPitch>(r => r.Random = 0.2f);
            SnowmanBlast.With<ParticleStarter>();

            Pack = Obj("ExplosivePack", Root);
            var packGfx = Obj("Gfx", Pack.transform);
            var packBlast = Obj("Explosion", Pack.transform, active: false);
            packBlast.With<ParticleSystem>();
            packBlast.With<ParticleStarter>();
            Pack.With<ExplosivePack>(p => { p.ExplosionRange = 3; p.Damage = 15; p.Duration = 2; p.Force = 700; p.Gfx = packGfx; p.ExplosionGfx = packBlast; });
            Pack.Body(drag: 1.5f);

            Decal = Obj("BloodDecal", Root);
            var holder = Obj("Holder", Decal.transform);
            var renderer = Obj("Quad", holder.transform).With<MeshRenderer>();
            // The decal picks from two materials and is given the quad's renderer and its holder.
            Decal.With<BloodDecal>(d => { d.mats = new List<Material> { new Material("Blood1"), new Material("Blood2") }; d.Renderer = renderer; d.Holder = holder.transform; });

            // The arguments are collider radius, agent speed and stopping distance. The Golem
            // stops 8 away, matching its AttackDistance of 8; the Snowman stops at 1, inside its
            // AttackDistance of 2.
            Golem = Enemy("Golem", 0.5f, 3.5f, 8f);
            Snowman = Enemy("Snowman", 0.5f, 4f, 1f);
            // These run after Enemy, so the health bar and minimap icon exist when the HealthBar
            // lookup and Stats search the children.
            GolemParts();
            SnowmanParts();
            Resources();
        }

        public static GameObject Pickup(string name, Transform parent, float x, float z)
        {
            var go = Obj(name, parent, x, 0, z);
            go.Sphere(0.5f, 0.5f, trigger: true);
            go.With<RotateOverTime>(r => { r.Speed = 90; r.Direction = Vector3.up; });
            return go;
        }

        /// <summary>The parts both enemies share: collider, agent, shadow, health bar on a billboard canvas, minimap icon.</summary>
        static GameObject Enemy(string name, float radius, float speed, float stoppingDistance)
        {
            var go = Obj(name, Root);
            go.Sphere(radius, 1f);
            go.With<NavMeshAgent>(a => { a.speed = speed; a.stoppingDistance = stoppingDistance; a.radius = radius; });
            go.With<ShadowProjector>();
            var canvas = Obj("HealthCanvas", go.transform, 0, 2.5f);
            canvas.With<Canvas>();
            canvas.With<Billboard>();
            Bar("HealthBar", canvas.transform);
            Img("MinimapIcon", go.transform).sprite = Sprite("EnemyIcon");
            return go;
        }

        static void Stats(Enemy e, float health, float damage, float speed, float drop)
        {
            // Health starts equal to MaxHealth.
            e.MaxHealth = health; e.Health = health; e.Damage = damage; e.MovementSpeed = speed; e.DropPercent = drop;
            // Passing true includes inactive children in the search.
            var images = e.GetComponentsInChildren<UnityEngine.UI.Image>(true);
            e.MinimapIcon = images[1];
        }

        static void GolemParts()
        {
            var go = Golem;
            // The three Attack events fire in order at 0.2, 0.6 and 1.0.
            var animator = go.Anim(("Attack", 0.2f, "EnableSnowBall"), ("Attack", 0.6f, "Shoot"), ("Attack", 1.0f, "EndAttackAnim"));
            var quotes = go.With<AudioSource>();
            // The held snowball starts hidden, 1.6 up and 0.8 forward.
            var snowball = Obj("HeldSnowball", go.transform, 0, 1.6f, 0.8f, active: false);
            var bodies = new List<Rigidbody>();
            // Three parts stacked at heights 1, 1.5 and 2. Their colliders start disabled and
            // their bodies kinematic.
            foreach (var (part, y) in new[] { ("Pelvis", 1f), ("Chest", 1.5f), ("Head", 2f) })
            {
                var b = Obj(part, go.transform, 0, y);
                b.Sphere(0.3f, 0, enabled: false);
                bodies.Add(b.Body(kinematic: true, drag: 3));
            }
            // Pelvis is bodies[0] because "Pelvis" is first in the array above.
            go.With<Ragdoll>(r => { r.animator = animator; r.ragdoolbodies = bodies; r.Pelvis = bodies[0]; r.Force = 1; });
            var golem = go.With<Golem>(g =>
            {
                g.RandomQuotes = new[] { Clip("GolemGrunt"), Clip("GolemLaugh") };
                g.QuotesSource = quotes; g.AttackDistance = 8; g.AttackRate = 2; g.ObjectToPool = Blood; g.ChaseDistance = 20;
                g.HealthBar = go.GetComponentInChildren<UnityEngine.UI.Image>(true);
                g.SnowBall = snowball; g.ScoreValue = 100;
            });
            // Stats writes onto the component created above: 100 health, 5 damage, speed 3.5 (the
            // same as the agent speed), and 30 for DropPercent.
            Stats(golem, 100, 5, 3.5f, 30);
        }

        static void SnowmanParts()
        {
            var go = Snowman;
            // The Snowman gets an Animator with no events.
            go.Anim();
            foreach (var (part, y) in new[] { ("Bottom", 0.4f), ("Middle", 1.1f), ("Head", 1.7f) })
            {
                var b = Obj(part, go.transform, 0, y);
                b.Sphere(0.3f, 0, enabled: false);
                // Unlike the Golem's, these bodies are not collected, because the Snowman gets no
                // Ragdoll.
                b.Body(kinematic: true, drag: 3);
            }
            var snowman = go.With<Snowman>(s =>
            {
                s.AttackDistance = 2; s.AttackRate = 1; s.DamageRange = 3; s.ObjectToPool1 = Blood; s.ObjectToPool2 = SnowBits;
                s.ChaseDistance = 20; s.Gfx = SnowmanBlast; s.ScoreValue = 100;
                s.HealthBar = go.GetComponentInChildren<UnityEngine.UI.Image>(true);
            });
            // 60 health, 15 damage, and speed 4, the same as its agent speed.
            Stats(snowman, 60, 15, 4, 30);
        }

        /// <summary>What the elite modifiers load from Resources, each in its plainest working form.</summary>
        static void Resources()
        {
            var chain = Obj("ChainRender", Root);
            chain.With<LineRenderer>();
            // Each asset is registered under the same string as its object name.
            UnityEngine.Resources.Register("ChainRender", chain);
            UnityEngine.Resources.Register("EliteCircle", Obj("EliteCircle", Root));
            UnityEngine.Resources.Register("Skullicon", Sprite("Skullicon"));
            // The Pot arguments are duration, damage, range and tick: FirePot 5, 5, 2, 0.5;
            // PoisonPot 8, 3, 1.5, 1.
            UnityEngine.Resources.Register("FirePot", Pot("FirePot", 5, 5, 2, 0.5f));
            UnityEngine.Resources.Register("PoisonPot", Pot("PoisonPot", 8, 3, 1.5f, 1));
            UnityEngine.Resources.Register("ShieldGfx", Obj("ShieldGfx", Root));
            var wall = Obj("IceWall", Root);
            // Unlike the bare EliteCircle and ShieldGfx objects, the ice wall gets a solid
            // collider, raised 1 on Y.
            wall.Sphere(1f, 1f);
            UnityEngine.Resources.Register("IceWall", wall);
            var pulse = Obj("SnowEnchantedGfx", Root);
            pulse.With<ParticleSystem>();
            pulse.With<ParticleStarter>();
            UnityEngine.Resources.Register("SnowEnchantedGfx", pulse);
        }

        static GameObject Pot(string name, float duration, float damage, float range, float tick)
        {
            var go = Obj(name, Root);
            go.transform.localScale = Vector3.zero;
            go.With<DamagePot>(p => { p.Duration = duration; p.Damage = damage; p.DamageRange = range; p.TickTimer = tick; });
            return go;
        }
    }
}
