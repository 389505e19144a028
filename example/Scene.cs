// Does Unity's part for the example and the tests: builds scene objects from the game's classes,
// with their fields set as a scene would hold them. Art is blank placeholders.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>An inactive object: its fields are set before Awake and OnEnable, as when a scene loads.</summary>
    public static GameObject Make(string name, Vector3 pos, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.SetActive(false);
        g.transform.position = pos;
        return g;
    }

    static Use.Stat Stat(float base_value, float per_level) => new Use.Stat { base_value = base_value, per_level = per_level };

    /// <summary>A new scene: camera, ground (its top at y = -0.5), GameManager, easy, invo and Sonman.</summary>
    public static void World()
    {
        Engine.Reset();
        var cam = Make("Main Camera", new Vector3(0, 10, -10), "MainCamera");
        cam.AddComponent<Camera>();
        cam.transform.LookAt(Vector3.zero);
        cam.SetActive(true);
        var ground = Make("Ground", new Vector3(0, -1, 0));
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        ground.SetActive(true);

        var gm = Make("GameManager", Vector3.zero).AddComponent<GameManager>();
        gm.stats = new[] { Stat(60, 10), Stat(2, 1), Stat(5, 1), Stat(4, 2) };
        gm.life = 100;
        gm.def = 50;
        gm.inweapon = 1;
        var perso = Engine.Prefab(Make("Perso", Vector3.zero, "Player"));
        perso.AddComponent<info>();
        perso.AddComponent<CapsuleCollider>();
        gm.perso.Add(new GameManager.entry { iam = perso });
        gm.car.Add(new GameManager.entry { iam = Engine.Prefab(Make("Car", Vector3.zero)) });
        gm.gameObject.SetActive(true);

        var e = Make("easy", Vector3.zero).AddComponent<easy>();
        e.inpot = new[] { new easy.inpot_class(), new easy.inpot_class() };
        e.hit_pos = new GameObject("HIT_Player").transform;
        e.particule = Engine.Prefab(Make("Particle", Vector3.zero));
        e.gameObject.SetActive(true);

        var inv = Make("invo", Vector3.zero).AddComponent<invo>();
        for (int i = 0; i < 5; i++)
        {
            var loot = Engine.Prefab(Make("Item" + i, Vector3.zero)).AddComponent<Loot>();
            loot.icon = new Sprite { name = "icon" + i };
            loot.id = 100 + i;
            inv.all.Add(loot.gameObject);
        }
        inv.gameObject.SetActive(true);

        var son = Make("Sonman", Vector3.zero);
        son.AddComponent<AudioSource>();
        son.AddComponent<Sonman>();
        son.SetActive(true);
    }

    /// <summary>A character as the prefabs hold one; inactive, so the caller sets its fields and
    /// activates it.</summary>
    public static GameObject Character(string name, Vector3 pos, string tag)
    {
        var g = Make(name, pos, tag);
        var inf = g.AddComponent<info>();
        inf.see_txt = true;
        inf.bot = tag == "GameController";
        g.AddComponent<cible>();
        var dep = g.AddComponent<deplace>();
        dep.speed_rotation = 5;
        dep.max_speed = new Vector3(0, 4, 0);
        g.AddComponent<NavMeshAgent>().speed = 2;
        g.AddComponent<CapsuleCollider>();
        g.AddComponent<Animator>().runtimeAnimatorController = new AnimatorOverrideController();
        return g;
    }

    /// <summary>The player: a hero driven by easy.inpot[0], its aim point easy.hit_pos.</summary>
    public static GameObject Hero(Vector3 pos)
    {
        var g = Character("Hero", pos, "Player");
        g.GetComponent<info>().dosetup = true;
        g.GetComponent<info>().end_on_dead = true;
        g.GetComponent<deplace>().heros = true;
        g.GetComponent<deplace>().hit_pos = easy.me.hit_pos;
        g.AddComponent<CharacterController>();
        g.AddComponent<hit>();
        g.AddComponent<Basic_anim>().car = g.GetComponent<CharacterController>();
        easy.me.scriptplayer = g.GetComponent<info>();
        return g;
    }

    /// <summary>A weapon held one unit ahead of its owner, firing missiles with a muzzle effect and a sound.</summary>
    public static gWeapon Weapon(GameObject owner)
    {
        var g = Make("Weapon", owner.transform.position + Vector3.forward);
        g.transform.SetParent(owner.transform);
        var missile = Engine.Prefab(Make("Missile", Vector3.zero));
        var box = missile.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.5f, 0.5f, 0.5f);
        missile.AddComponent<gMissile>().prefab_destroy = Engine.Prefab(Make("Explosion", Vector3.zero));
        g.AddComponent<AudioSource>();
        var w = g.AddComponent<gWeapon>();
        w.missile = missile;
        w.speed = 15;
        w.fireRate = 0.4f;
        w.nextFire = 0;
        w.effect = Engine.Prefab(Make("Muzzle", Vector3.zero));
        w.sound = new[] { new AudioClip { name = "shot" } };
        g.SetActive(true);
        return w;
    }

    /// <summary>A grenade thrown from pos to target.</summary>
    public static ggrenade Grenade(Vector3 pos, Vector3 target)
    {
        var g = Make("Grenade", pos);
        g.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        g.AddComponent<Rigidbody>();
        var gr = g.AddComponent<ggrenade>();
        gr.target = target;
        gr.easyparty = 0;
        gr.son.clip = new AudioClip { name = "boom" };
        g.SetActive(true);
        return gr;
    }

    /// <summary>A spawner; the caller sets its mode and activates it.</summary>
    public static instance_Random Spawner(Vector3 pos, params GameObject[] obj)
    {
        var s = Make("Spawner", pos).AddComponent<instance_Random>();
        s.obj = obj;
        return s;
    }

    /// <summary>The prefab of loot as it drops: a sprite and the item id.</summary>
    public static GameObject Drop()
    {
        var g = Engine.Prefab(Make("Drop", Vector3.zero, "Loot"));
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<PlayerLoot>();
        return g;
    }

    /// <summary>A box of the given tag, a trigger where asked.</summary>
    public static GameObject Box(string name, Vector3 pos, string tag = "Untagged", bool trigger = false)
    {
        var g = Make(name, pos, tag);
        g.AddComponent<BoxCollider>().isTrigger = trigger;
        g.SetActive(true);
        return g;
    }
}
