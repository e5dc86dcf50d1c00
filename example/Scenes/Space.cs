/*
 * Builds the space scene and its HUD. The player ship is created first, then GameSceneSetUp adds
 * SpaceManager and the shared HUD. One projectile prefab and ShipData serve both the player and
 * the enemy prefabs, which Ship<T> equips with the same parts before overriding fields given as
 * name-value pairs. The enemy prefabs go into a new ShipRegistry keyed by ShipID name, and Place
 * copies them into the scene for the mission, the ally Banneker and the distant specials.
 * Asteroids, the planet, the background and the stars follow, and SpaceManager's own fields are
 * set last, once every object they name exists.
 */
using Effects;
using Environments;
using Location_Managers;
using Systems.CameraSystem;
using Systems.CoreSystem.GameManagers;
using Systems.CoreSystem.GameManagers.SpaceManager;
using Systems.ItemSystem;
using Systems.LevelSystem;
using Systems.SpaceHUDSystem;
using Systems.SpaceHUDSystem.NotificationSystem;
using Systems.SpaceHUDSystem.RadarSystem;
using Systems.SpaceHUDSystem.ShipInfoSystem;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using WorldObjects.Space;
using WorldObjects.Space.Ships;
using WorldObjects.Space.Ships.PlayerShip;
using WorldObjects.Space.Ships.PlayerShip.Magazine;
using WorldObjects.Space.Ships.ShipAI;
using WorldObjects.Space.Ships.ShipAI.SpecialAI;
using WorldObjects.Surface.Player;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Space: the player's ship at the origin heading up, asteroids around it, Banneker and the
        /// two mission strikers 125 units ahead, Sen Salavan 70 units below, and the special enemies
        /// hundreds of units away. The enemies are instances of the prefabs in the ShipRegistry.
        /// </summary>
        public static void BuildSpace()
        {
            // The ship is first in the scene, so its Start (full health) runs before SpaceManager.Start
            // gives it the saved health.
            var ship = Obj("Player Ship");
            var manager = GameSceneSetUp<SpaceManager>("Space Manager", out var canvas);
            // This single projectile prefab, a trigger circle of radius 0.1, is the
            // projectilePrefab of the player and of every enemy.
            var shot = Engine.Prefab("Projectile");
            shot.AddComponent<SpriteRenderer>();
            shot.AddComponent<Rigidbody2D>();
            Circle(shot, 0.1f, true);
            var projectile = shot.AddComponent<Projectile>();

            var data = Asset<ShipData>("ShipData");
            Add<Magazine>(ship, "reloadTime", 1f);
            // The player is tagged Player and targets Enemy, the mirror of the enemies built
            // below.
            var player = Ship<PlayerShip>(ship, "Player", ShipID.PLAYER_SHIP, data, "Enemy", projectile,
                "resourceData", new ResourceData());
            // The thruster sits 0.6 below the ship's centre, behind a ship that faces up toward
            // its spawn point at (0, 1).
            Add<Thruster>(Part(ship, "Thruster", 0, -0.6f).gameObject, "ship", player);
            // The interaction distance matches the radius 3 of the trigger circle on the
            // Interaction Range child.
            var interactor = Add<PlayerInteractor>(ship, "maximumInteractionDistance", 3f,
                "interactionCollider", Circle(Obj("Interaction Range", ship), 3, true));
            var camera = Obj("Player Camera");
            camera.AddComponent<CinemachineCamera>();
            camera.AddComponent<CinemachineBasicMultiChannelPerlin>();
            camera.AddComponent<PlayerCamControl>();

            // Enemy prefabs (sharing a copy of the player's ShipData, which holds the modifier set
            // last): the striker, and the special kinds with their weapons and parts.
            var enemyData = Object.Instantiate(data);
            // Ships use the default controls, while missiles and bombs get a separate instance
            // with canFire off.
            var controls = Default<ShipAIControls>();
            var weaponControls = ScriptableObject.CreateInstance<ShipAIControls>();
            Set(weaponControls, "canFire", false);
            var missile = Ship<MissileAI>(Engine.Prefab("Missile"), "Enemy", ShipID.TEST, enemyData, "Player", projectile, "controls", weaponControls).gameObject;
            var bomb = Engine.Prefab("Bomb");
            Ship<BombAI>(bomb, "Enemy", ShipID.TEST, enemyData, "Player", projectile, "controls", weaponControls,
                "haltTime", 5f, "blastTime", 1f, "blastRadius", 5f, "tickColor1", Color.red, "tickColor2", Color.white,
                "tickRenderer", Obj("Tick", bomb).AddComponent<SpriteRenderer>(), "blastRadiusCollider2D", Circle(Obj("Blast", bomb), 0.1f, true));
            // Any string in a value position (odd index) is replaced by a Laser part of that name
            // on the prefab. For the Sniper, "Laser" and "Sight" become two beams, while values
            // such as controls or a missile prefab pass through unchanged.
            GameObject Enemy<T>(string name, ShipID id, params object[] fields) where T : ShipAI
            {
                var prefab = Engine.Prefab(name);
                for (int i = 1; i < fields.Length; i += 2)
                    if (fields[i] is string part) fields[i] = Beam(prefab, part);
                return Ship<T>(prefab, "Enemy", id, enemyData, "Player", projectile, fields).gameObject;
            }
            var prefabs = new[]
            {
                Enemy<ShipAI>("Striker", ShipID.STRIKER, "controls", controls),
                Enemy<SeekerAI>("Seeker", ShipID.SEEKER, "controls", controls, "missilePrefab", missile),
                Enemy<SeekerAI>("Bomber", ShipID.SEEKER, "controls", controls, "missilePrefab", bomb),
                Enemy<ShielderAI>("Shielder", ShipID.SHIELDER, "controls", controls),
                Enemy<SniperAI>("Sniper", ShipID.SNIPER, "controls", controls, "laser", "Laser", "sight", "Sight"),
                Enemy<StalkerAI>("Stalker", ShipID.STALKER, "controls", controls, "cloakAlpha", 0f),
            };
            // These indices follow the array above: 5 is the Stalker and 3 the Shielder, so
            // reordering the array means updating them.
            var stalker = prefabs[5].GetComponent<SpriteRenderer>();
            Set(prefabs[5].GetComponent<StalkerAI>(), "mainRenderer", stalker);
            stalker.material.color = new Color(1, 1, 1, 0);
            // The shield part is made transparent like the Stalker and gets a solid circle of
            // radius 1.2, wider than the ship's own 0.5 circle.
            var shield = Part(prefabs[3], "Shield");
            shield.material.color = new Color(1, 1, 1, 0);
            Circle(shield.gameObject, 1.2f, false);
            Set(prefabs[3].GetComponent<ShielderAI>(), "shield", shield.gameObject);
            var registry = ScriptableObject.CreateInstance<ShipRegistry>();
            registry.shipData = new ShipRegistry.ShipEntry[prefabs.Length];
            // Each entry's id is the ShipID's name, so the Seeker and Bomber entries both carry
            // "SEEKER".
            for (int i = 0; i < prefabs.Length; i++)
            {
                registry.shipData[i] = new ShipRegistry.ShipEntry();
                Set(registry.shipData[i], "id", prefabs[i].GetComponent<Ship>().GetShipID().ToString());
                Set(registry.shipData[i], "prefab", prefabs[i]);
            }

            // The mission: two strikers 125 units ahead, out of detection range (100) of Banneker and the player.
            var strikers = new[] { Place(prefabs[0], "Striker 1", -30, 125), Place(prefabs[0], "Striker 2", 30, 125) };
            // Banneker is a copy of the Striker prefab. It is retagged Ally and given new target
            // tags on the copy only, so the prefab and the other strikers keep targeting Player.
            var banneker = Place(prefabs[0], "Banneker", -10, 15);
            banneker.tag = "Ally";
            Set(banneker.GetComponent<ShipAI>(), "targetTags", new[] { "Enemy", "Cloaked" });
            Add<SpaceLocationManager>(Obj("Space Location Manager", manager.gameObject),
                "mission1Ships", strikers, "bannekerShip", banneker.GetComponent<ShipAI>());
            string[] far = { "Seeker", "Bomber", "Shielder", "Sniper", "Stalker" };
            // The five specials sit on a circle of radius 400, spaced 1.2566 rad (about 72°, a
            // fifth of a turn) apart. Traced through: i = 0 lands at (400, 0) and i = 1 near (124,
            // 380), and far[i] pairs with prefabs[i + 1].
            for (int i = 0; i < far.Length; i++)
                Place(prefabs[i + 1], far[i], 400 * Mathf.Cos(i * 1.2566f), 400 * Mathf.Sin(i * 1.2566f));

            for (int i = 0; i < 5; i++)
            {
                // Positions come from two parallel arrays; asteroid 3, for example, is at (-6,
                // -12).
                var rock = Obj("Asteroid " + (i + 1), null, new[] { 0, 8, -6, 14, -15 }[i], new[] { 10, 14, -12, -4, 5 }[i]);
                rock.AddComponent<SpriteRenderer>();
                rock.AddComponent<Rigidbody2D>();
                Circle(rock, 1, false);
                // Drift speed is zero, and headings step by 70°, from 0 for the first asteroid to
                // 280 for the fifth.
                Add<Asteroid>(rock, "mass", 20f, "driftSpeed", 0f, "driftHeading", i * 70f,
                    "asteroidSprites", new[] { Sprite("Asteroid A"), Sprite("Asteroid B") },
                    "fill", Part(rock, "Mine Fill"), "icon", Obj("Mine Icon", rock), "anim", Obj("Drill", rock),
                    "bar", Obj("Mine Bar", rock), "resources", new Inventory());
            }
            var planet = Obj("Sen Salavan", null, 0, -70);
            planet.AddComponent<SpriteRenderer>().sprite = Sprite("Sen Salavan");
            Circle(planet, 10, true);
            // The exit point is a child 35 above the planet's centre at (0, -70), and enterRadius
            // equals the radius 10 of the planet's trigger circle.
            Add<CelestialBody>(planet, "levelName", "Sen Salavan_Main Street", "exitPoint", Obj("Exit Point", planet, 0, 35).transform,
                "enterRadius", 10f, "approachRadius", 30f, "mass", 5000f);
            Circle(Obj("Location Trigger"), 5, true).gameObject.AddComponent<LocationDisplayTrigger>();

            var tile = Engine.Prefab("Background Tile");
            tile.AddComponent<SpriteRenderer>().sprite = Sprite("Space Background");
            Add<SpaceParallax>(Obj("Background"), "orderInLayer", -10, "width", 1024f, "height", 1024f,
                "parallaxEffect", 0.9f, "backgroundPrefab", tile);
            var stars = Obj("Stars");
            for (int i = 0; i < 12; i++)
                Part(stars, "Star " + (i + 1), i * 37 % 50 - 25, i * 53 % 50 - 25).gameObject.AddComponent<Twinkle>();

            // These fields are set only now that the interactor, ship, registry and HUD exist. The
            // HUD itself is built here, under the canvas from GameSceneSetUp.
            Set(manager, "playerInteractor", interactor);
            Set(manager, "playerShip", player);
            Set(manager, "shipRegistry", registry);
            Set(manager, "spaceHUDManager", SpaceHUD(canvas, player));
        }

        /// <summary>
        /// Landing display, radar with its blip prefab, the four ship readouts and the notices.
        /// </summary>
        private static SpaceHUDManager SpaceHUD(GameObject canvas, PlayerShip player)
        {
            var hud = Obj("Space HUD", canvas);
            var landing = Group("Landing Display", hud);
            var blip = Engine.Prefab("Blip");
            // The blip prefab, with a 4-unit image and a 6-unit border, reaches the radar as
            // blipPrefab.
            Add<BlipRenderer>(blip, "blip", UIImage(blip, 4), "border", UIImage(Obj("Border", blip), 6));
            var radar = Obj("Radar", hud);
            // The background and sweep images are both 200 square and are passed as
            // RectTransforms, and the radar is given the player ship.
            var radarDisplay = Add<RadarDisplay>(radar, "sweepAngularSpeed", 0.125f,
                "defaultColor", Color.white, "tellerColor", Color.cyan, "nobelColor", Color.yellow, "enemyColor", Color.red,
                "ship", player, "background", UIImage(radar, 200).GetComponent<RectTransform>(), "radarImage", UIImage(Obj("Sweep", radar), 200).GetComponent<RectTransform>(),
                "pointerImage", UIImage(Obj("Pointer", radar), 10), "headingText", Text("Heading", radar), "blipPrefab", blip);

            var info = Obj("Ship Info", hud);
            var health = Obj("Health", info);
            health.AddComponent<Animator>();
            // Five round images under Ammo go to AmmoDisplay as roundImages.
            var rounds = new Image[5];
            var ammo = Obj("Ammo", info);
            for (int i = 0; i < rounds.Length; i++) rounds[i] = UIImage(Obj("Round " + (i + 1), ammo), 8);
            var infoManager = Add<ShipInfoManager>(info,
                "healthDisplay", Add<HealthDisplay>(health, "healthPercentText", Text("Hull", health),
                    "healthPercentFill", UIImage(Obj("Hull Fill", health), 50), "animator", health.GetComponent<Animator>()),
                "batteryDisplay", Readout<BatteryDisplay>(info, "Battery", "batteryPercentText", "batteryPercentFillMask"),
                "speedDisplay", Readout<SpeedDisplay>(info, "Speed", "speedText", "speedometerFillMask"),
                "ammoDisplay", Add<AmmoDisplay>(ammo, "countText", Text("Ammo Count", ammo),
                    "capacityText", Text("Ammo Capacity", ammo), "roundImages", rounds));
            var notice = Obj("Ship Notification", hud);
            return Add<SpaceHUDManager>(hud,
                "landingDisplay", Add<LandingDisplay>(landing.gameObject, "slider", Obj("Landing Slider", landing.gameObject).AddComponent<Slider>(),
                    "displayGroup", landing),
                "radarDisplay", radarDisplay, "shipInfoSystem", infoManager,
                "shipNotificationDisplay", Add<ShipNotificationDisplay>(notice, "primary", Text("Notification Title", notice),
                    "secondary", Text("Notification Text", notice)));
        }

        /// <summary>
        /// Battery and speed displays share this shape but name their text and fill fields
        /// differently, so the names are passed in. Both get maxAngle 1 and a 50-unit fill image.
        /// </summary>
        private static T Readout<T>(GameObject parent, string name, string textField, string fillField) where T : ShipInfoDisplay
        {
            var go = Obj(name, parent);
            return Add<T>(go, "maxAngle", 1f, textField, Text(name + " Value", go), fillField, UIImage(Obj(name + " Fill", go), 50));
        }

        /// <summary>
        /// A ship with the parts Ship.Start looks up: sprite, body, collider, MovementController,
        /// the detection circle, the spawn point, the SpriteMask, the DamageFlash and
        /// "Ship Effects/Fire" and "Ship Effects/Explosion". Extra fields follow as name, value.
        /// </summary>
        private static T Ship<T>(GameObject go, string tag, ShipID id, ShipData data, string target, Projectile shot,
            params object[] fields) where T : Ship
        {
            // The sprite is looked up by the object's name, so a prefab named "Sniper" needs a
            // sprite of that name.
            go.tag = tag;
            go.AddComponent<SpriteRenderer>().sprite = Sprite(go.name);
            go.AddComponent<Rigidbody2D>();
            Circle(go, 0.5f, false);
            var controller = go.AddComponent<MovementController>();
            Obj("Mask", go).AddComponent<SpriteMask>();
            Part(go, "Flash").gameObject.AddComponent<DamageFlash>();
            var effects = Obj("Ship Effects", go);
            Obj("Fire", effects);
            Obj("Explosion", effects);
            // The detection circle's radius is copied from data.GetDetectionRange() at build time.
            var ship = Add<T>(go, "targetTags", new[] { target }, "projectileSpawnPoint", Obj("Spawn Point", go, 0, 1).transform,
                "detectionCollider", Circle(Obj("Detection", go), data.GetDetectionRange(), true), "shipController", controller,
                "shipModifier", new ShipModifier(), "shipData", data, "shipID", id, "projectilePrefab", shot);
            // Extra fields are applied after Add, in pairs of name then value, so they override
            // the defaults above. A trailing unpaired element is skipped, and a name that isn't a
            // string makes the cast throw.
            for (int i = 0; i + 1 < fields.Length; i += 2) Set(ship, (string)fields[i], fields[i + 1]);
            return ship;
        }

        /// <summary>
        /// A scene instance of a prefab, as a prefab dragged into the scene.
        /// </summary>
        private static GameObject Place(GameObject prefab, string name, float x, float y)
        {
            // Renaming drops the "(Clone)" suffix that Instantiate adds.
            var go = Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
            go.name = name;
            return go;
        }

        /// <summary>
        /// A sniper's beam at the nose, outside the ship's own collider, which the ray would hit.
        /// </summary>
        private static Laser Beam(GameObject ship, string name)
        {
            var beam = Part(ship, name, 0, 1);
            // The beam is 0.1 wide and 1 long.
            beam.size = new Vector2(0.1f, 1);
            return Add<Laser>(beam.gameObject, "damage", 1f, "beamRenderer", beam);
        }

        private static SpriteRenderer Part(GameObject parent, string name, float x = 0, float y = 0)
        {
            // The sprite is looked up by the part's name, e.g. "Mine Fill" or "Shield".
            var renderer = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite(name);
            return renderer;
        }

        private static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
        {
            var circle = go.AddComponent<CircleCollider2D>();
            circle.radius = radius;
            circle.isTrigger = trigger;
            return circle;
        }

        private static Image UIImage(GameObject go, float size)
        {
            // The RectTransform is added first and sized square, so the Image sits on a UI object
            // of size by size.
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(size, size);
            return go.AddComponent<Image>();
        }
    }
}
