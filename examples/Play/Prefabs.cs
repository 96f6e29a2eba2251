// The prefabs the GamePlay scene hands to the scripts: the enemies, one map layout (with each
// map's own waves), a placement ghost per firecracker kind holding its five-level turret, and the
// air-strike ghost with its plane and shells.
using System;
using System.Linq;
using UnityEngine;
using static Play.Build;

namespace Play
{
    public static class Prefabs
    {
        /// <summary>
        /// Waypoints of the enemy route, from the left edge at y 3 to the right edge at y -3.5.
        /// </summary>
        static readonly Vector2[] path = { new Vector2(-4.5f, 3), new Vector2(2, 3), new Vector2(2, -1), new Vector2(-2, -1), new Vector2(-2, -3.5f), new Vector2(4.5f, -3.5f) };
        /// <summary>
        /// A second route entering from the top at (2, 5) and joining the first at (2, -1).
        /// </summary>
        static readonly Vector2[] pathFromTop = { new Vector2(2, 5), new Vector2(2, -1), new Vector2(-2, -1), new Vector2(-2, -3.5f), new Vector2(4.5f, -3.5f) };

        static GameObject Enemy(string name, float speed, float heart, int money)
        {
            // Enemies start inactive at (100, 100). Their health bar child starts inactive too.
            GameObject e = Obj(name, null, 100, 100, active: false);
            e.layer = Scenes.Enemy;
            Sprite(e);
            Add<CircleCollider2D>(e, "radius", 0.2f);
            GameObject bar = Obj("Heart", e, 0, 0.35f, active: false), shadow = Obj("Shadow", e, 0, -0.15f);
            Sprite(bar);
            Sprite(shadow);
            // The two death clips are EnemyDie1 and EnemyDie2. Each hit effect is its own inactive
            // child of the enemy.
            Add<Enemy>(e, "speedMove", speed, "speedRotation", 3f, "clipEnemyDie", Clips("EnemyDie", 2),
                "efxCartrigdedStraight", new[] { Fx("HitStraight1", e).gameObject, Fx("HitStraight2", e).gameObject },
                "efxCartrigdedRocket", Fx("HitRocket", e).gameObject, "efxCartrigdedSlow", Fx("HitSlow", e).gameObject,
                "efxCartrigdedBurnFire", Fx("HitBurnFire", e).gameObject, "efxWhenDie", Fx("Die", e).gameObject,
                "getMoney", money, "timeBurn", 1.2f, "heartObject", bar, "posShadow", new Vector3(0, 0.15f, 0), "objectShadow", shadow, "heart", heart);
            return Prefab(e);
        }

        public static GameObject Map(int n)
        {
            GameObject map = Obj("Map" + n), flags = Obj("Flags", map);
            // The background sits at z 1, behind the map's other objects at z 0.
            Sprite(Obj("Background", map, 0, 0, 1), "Background");
            // Each point becomes a child of Flags named prefix plus index: Flag0 to Flag5 and
            // FlagTop0 to FlagTop4.
            Transform[] Flags(Vector2[] points, string prefix) =>
                points.Select((p, i) => Obj(prefix + i, flags, p.x, p.y).transform).ToArray();
            GameObject land = Obj("Land", map, active: false);
            // Three box colliders on the Land layer. The ghosts get the Land mask as
            // layerMaskForbid.
            foreach (var (x, y, w, h) in new[] { (-1.5f, 1f, 5f, 2.4f), (1.5f, -2.25f, 5f, 1.6f), (3.5f, 1f, 1.6f, 3f) })
            {
                GameObject piece = Obj("LandPiece", land, x, y);
                piece.layer = Scenes.Land;
                Add<BoxCollider2D>(piece, "size", new Vector2(w, h));
            }
            // The end trigger stands at (4, -3.5), on the last leg of the route.
            GameObject end = Obj("PointEnd", map, 4, -3.5f);
            Add<BoxCollider2D>(end, "isTrigger", true, "size", new Vector2(0.3f, 1));
            GameObject tutorial = Obj("Tutorial", map, -4, 3);
            Sprite(tutorial);
            // Map n has n + 1 waves; wave w brings 2 + w of the first kind, then w - 1 of the second.
            CrateDataMap data = ScriptableObject.CreateInstance<CrateDataMap>();
            // Map(1) has two waves: 3 of kind 1, then 4 of kind 1 with 1 of kind 2.
            for (int w = 1; w <= n + 1; w++)
            {
                LisParaInWave wave = new LisParaInWave();
                wave.lisEnemySortInWave.Add(new ParameterSortEnemy { enemySort = 1, numberEnemy = 2 + w, timeAppearEnemy = 0.5f });
                if (w > 1) wave.lisEnemySortInWave.Add(new ParameterSortEnemy { enemySort = 2, numberEnemy = w - 1, timeAppearEnemy = 1.5f });
                data.parameterMap.Add(wave);
            }
            // Every Map call builds its own pair of enemy prefabs, so six maps make twelve. The
            // third flag route is empty.
            Add<EnemyMoveController>(Obj("EnemyMoveController", map), "timeTurnDelay", 5f, "landPutFireCracker", land,
                "isTurnAutomatic", true, "enemyObjects", Obj("Enemies", map).transform, "pointMoveTutorial", tutorial,
                "tranformFlag", Flags(path, "Flag"), "tranformFlag1", Flags(pathFromTop, "FlagTop"), "tranformFlag2", new Transform[0],
                "gameObjectMove", new[] { Enemy("Enemy1", 1.5f, 8, 10), Enemy("Enemy2", 1.5f, 25, 20) }, "dataMap", data);
            return Prefab(map);
        }

        /// <summary>
        /// Seven ghosts, in the order the buy buttons use: Normal, Rocket, Laze, Slow, BurnFire,
        /// Lightning, then the air strike. The prices 30, 50, 60, 40, 70 and 80 match the price
        /// list in the GamePlay scene.
        /// </summary>
        public static GameObject[] Ghosts() => new[]
        {
            Ghost<FireCrackerNormal>("Normal", 30, new[] { 2f, 2.5f, 3, 3.5f, 4 }, t => Bursts(t, 3)),
            Ghost<FireCrackerRocket>("Rocket", 50, new[] { 4f, 5, 6, 7, 8 }, t =>
            {
                // Rocket fires 2, 2, 3, 3 and 4 shots per turn by level.
                Bursts(t, 2);
                // Three inactive rockets under the turret, named Rocket1 to Rocket3.
                GameObject[] rockets = Enumerable.Range(1, 3).Select(i =>
                {
                    GameObject r = Obj("Rocket" + i, t.gameObject, active: false);
                    Sprite(Obj("Trail", r));
                    Add<CartrigdeRocket>(r, "clip", Clip("RocketHit"));
                    return r;
                }).ToArray();
                Set(t, "cartrigdeObject", rockets, "speedMoveCartrigde", 2f);
            }),
            Ghost<FireCrackerLaze>("Laze", 60, new[] { 0.1f, 0.12f, 0.14f, 0.16f, 0.18f }, t => Beam(t, "LazeBeam", 0)),
            Ghost<FireCrackerSlow>("Slow", 40, new[] { 0.5f, 0.6f, 0.7f, 0.8f, 0.9f }, t => Beam(t, "Dan Slow", Scenes.Slow)),
            Ghost<FireCrackerBurnFire>("BurnFire", 70, new[] { 0.05f, 0.06f, 0.07f, 0.08f, 0.09f }, t => Beam(t, "Phun Lua1", 0)),
            Ghost<FireCrackerLightning>("Lightning", 80, new[] { 0.05f, 0.06f, 0.07f, 0.08f, 0.09f }, t =>
            {
                GameObject beam = Beam(t, "Lightning", 0);
                for (int i = 0; i < 9; i++) Sprite(Obj("Ray" + i, beam), "Ray");
                Set(t, "numberCartrigdeLightEachLevel", new[] { 2, 3, 3, 4, 4 }, "sphereCartrideLight", new[] { 1.5f, 1.6f, 1.7f, 1.8f, 1.9f });
            }),
            FlyGhost()
        };

        /// <summary>
        /// Shots per turn by level are shots, shots, shots + 1, shots + 1 and shots + 2, so Normal
        /// gets 3, 3, 4, 4 and 5.
        /// </summary>
        static void Bursts(ParentFireCreacker t, float shots) => Set(t, "timeDelayTurnGunEachLevel", new[] { 1f, 1, 0.9f, 0.8f, 0.7f },
            "timeDelayOneCartrigdeInTurn", new[] { 0.15f, 0.15f, 0.12f, 0.1f, 0.1f }, "numberCartrigdeOfTurnEachLevel", new[] { shots, shots, shots + 1, shots + 1, shots + 2 });

        // A beam under the first level's rotator, pointing along its up axis; its collider (for
        // the slow and flame beams) reaches over the range.
        static GameObject Beam(ParentFireCreacker t, string name, int layer)
        {
            // Child 0 of the turret is Level0, and its child 0 is Rotator, because Ghost creates
            // the levels first and each level's rotator before its shadow. Reordering those
            // creations would put the beam elsewhere.
            GameObject beam = Obj(name, t.transform.GetChild(0).GetChild(0).gameObject, active: false);
            // Layer 0 for the laser, flame and lightning beams; the slow beam takes the Slow
            // layer.
            beam.layer = layer;
            Sprite(beam, "Beam");
            // An offset of 0.9 with a height of 1.8 makes the box run from the rotator's origin
            // out to 1.8 along its up axis.
            Add<BoxCollider2D>(beam, "isTrigger", true, "offset", new Vector2(0, 0.9f), "size", new Vector2(0.3f, 1.8f));
            Set(t, "heightCartrigde", 1f, "objCartrigde", beam);
            return beam;
        }

        static GameObject Ghost<T>(string kind, int price, float[] damage, Action<T> parts) where T : ParentFireCreacker
        {
            // The turret starts inactive inside the ghost, and only the ghost carries the ToBuy
            // tag.
            GameObject ghost = Obj("Ghost" + kind), turret = Obj("Turret" + kind, ghost, active: false);
            ghost.tag = "ToBuy";
            turret.layer = Scenes.FireCreacker;
            Box(turret, 0.8f, 0.8f);
            GameObject[] levels = new GameObject[5], rotators = new GameObject[5], shadows = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // Only Level0 starts active; the other four levels wait inactive.
                levels[i] = Obj("Level" + i, turret, active: i == 0);
                rotators[i] = Obj("Rotator", levels[i]);
                // Sprites are named by kind plus level, for example Normal0 to Normal4.
                Sprite(rotators[i], kind + i);
                Add<Animator>(rotators[i]);
                shadows[i] = Obj("Shadow", levels[i], 0.05f, -0.05f);
                Sprite(shadows[i]);
            }
            GameObject range = Obj("Range", turret, active: false), hellFire = Obj("HellFirePicture", turret, active: false);
            Add<SpriteRenderer>(range, "sprite", Spr("Range", 400));
            Sprite(hellFire);
            // For price 30 the sell values are 15, 30, 60, 90 and 120, and the upgrade costs are
            // 30, 40, 50, 60 and 70. Every per-level array has five entries.
            T t = Add<T>(turret, "name", kind, "clipFire", Clip(kind + "Fire", 0.5f), "speedRotation", 300f, "timeHoldHellfire", 5f,
                "priceSellEachLevel", new[] { price / 2, price, price * 2, price * 3, price * 4 },
                "moneyUpEachLevel", new[] { price, price + 10, price + 20, price + 30, price + 40 }, "damagePerLevel", damage,
                "sphereGunPerLevel", new[] { 1.6f, 1.7f, 1.8f, 1.9f, 2f }, "timeUpEachLevel", new[] { 2f, 2, 2, 2, 2 },
                "timeHellfire", new[] { 5f, 5, 5, 5, 5 }, "effectUplevel", Fx("LevelUp", turret).gameObject, "sphereFire", range,
                "objectPictureHellFire", hellFire, "fireCreackerObject", levels, "fireCreackerRotat", rotators,
                "fireCreackerShadow", shadows, "enemyLayerMask", LayerMask.GetMask("Enemy"), "textPhanTramUpLevel", Text(Obj("Percent", turret, 0, 0.6f)));
            // The kind's extra parts are added after the turret script exists, so they can set
            // more of its fields.
            parts(t);
            // The placement effect lasts 1 second and carries a TimeDestroy of 1 second.
            GameObject put = Fx("PutEffect", ghost, 1).gameObject;
            Add<TimeDestroy>(put, "timeDesTroy", 1f);
            return GhostOf<FireCreackerCalledFirst>(ghost, turret, put);
        }

        static GameObject GhostOf<T>(GameObject ghost, GameObject inside, GameObject effect) where T : FireCreackerCalledFirst
        {
            // The ghost's range sprite is a visible child, while the turret's own Range child
            // starts inactive.
            GameObject sphere = Obj("GhostRange", ghost);
            Sprite(sphere, "Range");
            // The radius of 0.3 and the Land mask go on the ghost's script, either
            // FireCreackerCalledFirst or FlyCallFirst.
            Add<T>(ghost, "clipPut", Clip("Put"), "fireCreackObject", inside, "fireCreackSphere", sphere, "radius", 0.3f,
                "fireCreackEffect", effect, "layerMaskForbid", LayerMask.GetMask("Land"));
            return Prefab(ghost);
        }

        static GameObject FlyGhost()
        {
            // The plane starts inactive inside the ghost, with its shadow under it.
            GameObject ghost = Obj("GhostFly"), plane = Obj("Plane", ghost, active: false), shadow = Obj("PlaneShadow", plane);
            ghost.tag = "ToBuy";
            Sprite(plane);
            Sprite(shadow);
            // The shadow is offset 0.3 right and 0.3 up from the plane.
            Add<Shadow>(plane, "parent", plane.transform, "shadow", shadow.transform, "posShadow", new Vector3(0.3f, 0.3f, 0));
            // Six inactive shells, Shell1 to Shell6, each with its own 1-second blast effect and a
            // radius of 1.
            GameObject[] shells = Enumerable.Range(1, 6).Select(i =>
            {
                GameObject s = Obj("Shell" + i, plane, active: false);
                Sprite(Obj("Trail", s));
                Add<CartrigdeFly>(s, "clipBombRocket", Clip("Bomb"), "efxCartrigdeFly", Fx("Blast", s, 1).gameObject, "radius", 1f,
                    "layerEnemy", LayerMask.GetMask("Enemy"));
                return s;
            }).ToArray();
            Add<Fly>(plane, "clipFlyFly", Clip("Fly", 3), "speedMoveFlight", 4f, "sphereFireFlight", 1.5f,
                "speedMoveCartrigdeFlight", 3f, "damageCartrigdeFlight", 5f, "cartrigdeFlightObject", shells);
            return GhostOf<FlyCallFirst>(ghost, plane, Fx("FlyEffect", ghost).gameObject);
        }
    }
}
