/*
 * Builds each scene of both build lists in code. Game holds the menu and two levels, and Wheel
 * holds one example. Each entry is an Action that Engine.LoadScene runs while it holds back Awake
 * until the build ends. Obj makes every object, and Prefab takes finished templates out of the
 * scene so spawners, spells and drops can refer to them without their being live. Player and Enemy
 * extend Humanoid's shared body, and Level builds Canvas last, in the child order its scripts look
 * up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// The build list's scenes and their prefabs, built in code as the engine's scene and prefab files
/// would hold them. Art is blank named placeholders.
/// </summary>
public static class Scenes
{
    public const string MotionShader = "Example/Wheel Motion";

    /// <summary>
    /// The index here is the scene number: 0 is the menu, 1 the level without the boss spawner, and
    /// 2 the level with it.
    /// </summary>
    public static readonly Action[] Game = { Menu, () => Level(false), () => Level(true) };
    public static readonly Action[] Wheel = { WheelExample };

    static void Menu()
    {
        var canvas = Obj("Canvas");
        var play = Obj("Play", canvas);
        Text("Text", play).text = "Play";
        // The click listener is SwitchScene of the LaunchGame added to this same object, so
        // pressing Play calls it.
        play.AddComponent<Button>().onClick.AddListener(play.AddComponent<LaunchGame>().SwitchScene);
    }

    static void Level(bool withBoss)
    {
        var map = Obj("Terrain");
        map.tag = "Map";
        var terrain = map.AddComponent<Terrain>();
        map.AddComponent<TerrainCollider>();

        var camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<DiabloCamera>();

        Player();

        // Select is lazy, so the three weapon prefabs are built when ToList below enumerates it,
        // once; enumerating weapons a second time would build a second set.
        var weapons = new[] { WeaponScript.TypeEnum.Sword, WeaponScript.TypeEnum.Hammer, WeaponScript.TypeEnum.Dagger }.Select(type =>
        {
            var weapon = Item(type.ToString(), "Weapon");
            var script = weapon.AddComponent<WeaponScript>();
            script.type = type;
            script.materials = Rarities();
            return weapon;
        });
        // Gives four drops in this order: Potion, Sword, Hammer, Dagger. The same list object goes
        // to both enemy kinds.
        var drops = weapons.Prepend(Item("Potion", "Potion")).ToList();
        // The plain spawner sits at (0, 0, 15) with limit 3 and timer 5; the boss spawner, only in
        // scene 2, sits at (15, 0, 0) with limit 1 and timer 30.
        Spawner("EnemySpawner", 0, 15, terrain, Enemy<EnemyAI>("Enemy", drops), 3, 5);
        if (withBoss) { Spawner("BossSpawner", 15, 0, terrain, Enemy<MayaBossScript>("Enemy_Maya_Boss", drops), 1, 30); }

        var house = Obj("House", null, -10, 0, 0);
        house.layer = LayerMask.NameToLayer("Ignore Raycast");
        Sphere(house, 3, true);
        // Draw returns the MeshRenderer, so HideRoof gets the renderer of the Roof child, 3 units
        // above the house.
        house.AddComponent<HideRoof>().roof = Draw(Obj("Roof", house, 0, 3, 0), "Roof");

        Draw(Obj("Effect", null, 5, 0, 5), "Smoke").gameObject.AddComponent<AutoDestroy>();

        Canvas();
    }

    static void Player()
    {
        var player = Humanoid("Player", "Player", "Ally", 7);
        var controller = player.AddComponent<PlayerController>();
        controller.materials = Rarities();
        controller.noSpellSprite = new Sprite { name = "NoSpell" };

        var arm = Obj("RightArm", player, 0.5f, 1, 0);
        controller.rightArm = arm.transform;
        // Only Low_weapons starts active. Each weapon child also holds a disabled SpriteRenderer
        // with its icon and an AudioSource with a clip of its name.
        foreach (var name in new[] { "Low_weapons", "Sword", "Hammer", "Dagger" })
        {
            var weapon = Obj(name, arm);
            weapon.SetActive(name == "Low_weapons");
            Draw(weapon, "Common");
            var icon = weapon.AddComponent<SpriteRenderer>();
            icon.sprite = new Sprite { name = name };
            icon.enabled = false;
            weapon.AddComponent<AudioSource>().clip = new AudioClip { name = name };
        }

        var ball = Prefab("ThunderBall");
        ball.AddComponent<SpellProjectile>();
        Sphere(ball, 0.5f, true);
        Draw(ball, "ThunderBall");
        Spell<ThunderBallSpell>(player, ball);

        var bomb = Prefab("WhityBomb");
        // The bomb's solid sphere of radius 4 starts disabled, and Engine.Triggers skips disabled
        // spheres, so it touches nothing until a script enables it.
        Sphere(bomb, 4, false).enabled = false;
        Draw(bomb, "WhityBomb");
        var blast = bomb.AddComponent<ParticleSystem>();
        blast.main.startDelay = 0.5f;
        blast.main.duration = 1;
        bomb.AddComponent<SpellExplosion>()._explosionParticle = blast;
        Spell<WhityBombSpell>(player, bomb);

        Spell<HealSpell>(player, Effect("HealEffect")).audioClip = new AudioClip { name = "Heal" };
        Spell<BerserkSpell>(player, Effect("BerserkEffect")).audioClip = new AudioClip { name = "Berserk" };
    }

    static GameObject Humanoid(string name, string tag, string layer, float speed)
    {
        var go = Obj(name);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<NavMeshAgent>().speed = speed;
        // Animator.Step enters the first state that matches, so list order is priority, and the
        // final parameterless state always matches, which keeps First from throwing. A parameter
        // never set reads 0, so until alive is set true the dead state plays and sends IsDead.
        // With attackSpeed 2, attack time gains 0.04 per frame, and DoDamage fires on the 13th
        // frame, from 0.48 to 0.52.
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            states =
            {
                new AnimatorState { parameter = "alive", value = false, loop = false, events = { (1f, "IsDead") } },
                new AnimatorState { parameter = "isSpellcasting", length = 0.5f, events = { (0.25f, "UseSpell") } },
                new AnimatorState { parameter = "isAttacking", speedParameter = "attackSpeed", events = { (0.5f, "DoDamage") }, behaviours = { new RandomSelection() } },
                new AnimatorState { parameter = "isMoving" },
                new AnimatorState(),
            }
        };
        go.AddComponent<Rigidbody>();
        // This is a solid sphere of radius 1. Engine.Triggers pairs a trigger only with a
        // non-trigger, so detection, item and house spheres find this one.
        Sphere(go, 1, false);
        go.AddComponent<AudioSource>();
        Draw(go, name);
        var text = Obj("HoveringText", go, 0, 2.5f, 0);
        text.AddComponent<TextMesh>();
        text.AddComponent<AnimatedHoveringText>();
        return go;
    }

    static GameObject Enemy<T>(string name, List<GameObject> drops) where T : EnemyAI, new()
    {
        // Humanoid builds the body in the scene, and Engine.Prefab takes it out of the roots, so
        // the enemy exists only as a spawner's template. Detection, added after, is still its
        // child.
        var enemy = Engine.Prefab(Humanoid(name, "Enemy", "Enemy", 3.5f));
        enemy.GetComponent<NavMeshAgent>().stoppingDistance = 2;
        var ai = enemy.AddComponent<T>();
        ai.dropChance = 30;
        ai.droppable = drops;
        var detection = Obj("Detection", enemy);
        detection.layer = LayerMask.NameToLayer("Ignore Raycast");
        Sphere(detection, 6, true);
        detection.AddComponent<DetectionScript>();
        return enemy;
    }

    static void Spawner(string name, float x, float z, Terrain terrain, GameObject enemy, int limit, float timer)
    {
        var go = Obj(name, null, x, 0, z);
        Obj("Plane", go);
        var spawner = go.AddComponent<EnemySpawner>();
        spawner.terrain = terrain;
        spawner.enemy = new[] { enemy };
        spawner.limit = limit;
        spawner.timer = timer;
    }

    static T Spell<T>(GameObject player, GameObject prefab) where T : Spell, new()
    {
        // Each spell is a child of the player at (0, 0.5, 2) named after its class, and its sprite
        // takes the same name.
        var spell = Obj(typeof(T).Name, player, 0, 0.5f, 2).AddComponent<T>();
        spell.spellProjectile = prefab;
        spell.spellSprite = new Sprite { name = typeof(T).Name };
        return spell;
    }

    static GameObject Effect(string name)
    {
        var effect = Prefab(name);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    static GameObject Item(string name, string tag)
    {
        var item = Prefab(name);
        item.tag = tag;
        item.layer = LayerMask.NameToLayer("Item");
        // Items are trigger spheres of radius 0.5 on the Item layer, tagged Weapon or Potion by
        // the caller.
        Sphere(item, 0.5f, true);
        Draw(item, name);
        return item;
    }

    /// <summary>The Canvas in the order that PlayerController's lookups need.</summary>
    static void Canvas()
    {
        var canvas = Obj("Canvas");
        var hp = Slider("HP", canvas);
        Text("Text", hp);
        Button<PlayerInfoButton>("Button", hp, "+");
        Text("Text", Slider("XP", canvas));
        Slider("EnemyHP", canvas);
        var info = Obj("InfoPanel", canvas);
        Text("InfoText", info);
        Text("InfoItem", info);
        Obj("Background", info);
        Text("DeathPanel", canvas).text = "You are dead. Press R to try again.";

        var menu = Obj("PlayerMenu", canvas);
        foreach (var name in new[] { "Name", "HP", "Exp", "Credits", "Damage", "StatPoints" }) { Text(name, menu); }
        // Adds one Text and one IncreaseStatButton per StatName value, in enum order. Each button
        // is named after the value plus Button and tagged StatsButton.
        foreach (var stat in Enum.GetValues<IncreaseStatButton.StatName>())
        {
            Text(stat.ToString(), menu);
            var button = Button<IncreaseStatButton>(stat + "Button", menu, "+");
            button.statName = stat;
            button.tag = "StatsButton";
        }
        Text("Armor", menu);
        Button<PlayerInfoButton>("Close", menu, "X").hideButton = true;

        var help = Obj("HelpMenu", canvas);
        foreach (var option in Enum.GetValues<SaveManagerButton.Options>()) { Button<SaveManagerButton>(option.ToString(), help, option.ToString()).option = option; }

        var bottom = Obj("BottomPanel", canvas);
        Text("TalentPoints", bottom);
        var weapon = Obj("Weapon_part", bottom);
        Obj("Image", weapon).AddComponent<Image>();
        foreach (var stat in new[] { "Strength", "Agility", "Constitution" }) { Text("Text", Obj(stat, weapon)); }
        // This takes two passes, so all spell sliders come before all level-up buttons under
        // BottomPanel.
        foreach (var key in Enum.GetValues<SpellLevelUpButton.SpellType>())
        {
            var slider = Slider(key + "Spell", bottom);
            Obj("Image", slider).AddComponent<Image>();
            Text("Text", slider);
        }
        foreach (var key in Enum.GetValues<SpellLevelUpButton.SpellType>()) { Button<SpellLevelUpButton>(key + "LevelUp", bottom, "+").spellType = key; }

        Button<SwitchSceneButton>("Scene_switch", canvas, "Next area");
        var fadeOut = Obj("FadeOut", canvas);
        // Its single state has no parameter and doesn't loop, so the animator's first step enters
        // it. At 1 second, about 50 frames of 0.02, it sends SwitchScene to every script on
        // FadeOut, LaunchGame among them, then holds.
        fadeOut.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            states = { new AnimatorState { loop = false, events = { (1f, "SwitchScene") } } }
        };
        fadeOut.AddComponent<LaunchGame>();
    }

    static void WheelExample()
    {
        Obj("Main Camera").tag = "MainCamera";
        var wheel = Obj("Wheel");
        wheel.AddComponent<Rigidbody>();
        var renderer = wheel.AddComponent<MeshRenderer>();
        renderer.material = new MaterialFactory().Get(MotionShader);
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 20;
        controller.motionVectorRenderer = renderer;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Parenting comes before the position is set, so x, y and z are local to the parent, or
        // world coordinates for a root.
        if (parent != null) { go.transform.SetParent(parent.transform); }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Prefab(string name) { return Engine.Prefab(Obj(name)); }

    /// <summary>
    /// Each call makes a new array of five materials, Common to Legendary, so the player and every
    /// weapon get their own.
    /// </summary>
    static Material[] Rarities() { return new[] { "Common", "Uncommon", "Rare", "Epic", "Legendary" }.Select(n => new Material(null) { name = n }).ToArray(); }

    static MeshRenderer Draw(GameObject go, string material)
    {
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(null) { name = material };
        return renderer;
    }

    static SphereCollider Sphere(GameObject go, float radius, bool isTrigger)
    {
        var sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = isTrigger;
        return sphere;
    }

    static Text Text(string name, GameObject parent) { return Obj(name, parent).AddComponent<Text>(); }

    static GameObject Slider(string name, GameObject parent) { return Obj(name, parent).AddComponent<Slider>().gameObject; }

    static T Button<T>(string name, GameObject parent, string label) where T : UIButton, new()
    {
        var go = Obj(name, parent);
        Text("Text", go).text = label;
        var script = go.AddComponent<T>();
        // The button's click is wired to the script's ClickBehaviour, and the script is returned
        // so callers can set its fields.
        go.AddComponent<Button>().onClick.AddListener(script.ClickBehaviour);
        return script;
    }
}
