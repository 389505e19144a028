// The start: does Unity's part. Builds one scene from the game's classes, runs 30 s of game time
// on the stand-in's frame loop, drives the hero through easy.inpot and fires through
// use_by_name("shoot") as the game's input would, and prints what happens.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// A destroyed character compares false through Unity's bool conversion of Object, so it prints
    /// "gone"; a live one shows its life rounded to a whole number.
    /// </summary>
    static string Life(GameObject g) => g ? g.GetComponent<info>().life.ToString("0") : "gone";

    public static void Main()
    {
        // This has to come first: World clears the engine and activates easy, whose Awake sets
        // easy.me, and Scene.Hero reads easy.me.hit_pos.
        Scene.World();
        var hero = Scene.Hero(new Vector3(0, 0.5f, 0));
        hero.GetComponent<deplace>().zone_aggro = 6;
        var weapon = Scene.Weapon(hero);
        // The hero stays inactive until its fields and weapon are set, so its Awake and OnEnable
        // see the final values.
        hero.SetActive(true);

        var boss = Scene.Character("Boss", new Vector3(0, 0.5f, 30), "GameController");
        boss.GetComponent<info>().boss = true;
        boss.GetComponent<info>().life_by_level = new[] { 80, 100, 120 };
        var bots = new[] { Scene.Character("Bot1", new Vector3(-2, 0.5f, 14), "GameController"), Scene.Character("Bot2", new Vector3(2, 0.5f, 16), "GameController"), boss };
        foreach (var b in bots)
        {
            b.GetComponent<info>().dosetup = true;
            b.GetComponent<info>().destroy_after = 2;
            b.AddComponent<Rigidbody>();
            b.AddComponent<MecaBot>();
            b.SetActive(true);
            // Each bot gets its own weapon with shoot set and fireRate raised from the 0.4 that
            // Scene.Weapon gives to 1.5.
            var w = Scene.Weapon(b);
            w.shoot = true;
            w.fireRate = 1.5f;
        }

        var perso = Scene.Spawner(new Vector3(-4, 0.5f, 0));
        perso.inperso = true;
        perso.gameObject.SetActive(true);
        var loot = Scene.Spawner(new Vector3(0, 0, 0), Scene.Drop());
        loot.ByIlvl = true;
        loot.gameObject.SetActive(true);
        Scene.Make("Respawn", new Vector3(-6, 0, 4), "Respawn").SetActive(true);
        Scene.Make("Respawn", new Vector3(6, 0, 4), "Respawn").SetActive(true);
        // Engine.Prefab takes the Gem out of the scene and marks it active, so the spawner's
        // clones start active while the template itself never runs; the trigger collider goes on
        // the template.
        var gem = Engine.Prefab(Scene.Make("Gem", Vector3.zero));
        gem.AddComponent<BoxCollider>().isTrigger = true;
        var waves = Scene.Spawner(new Vector3(12, 0.5f, 0), gem);
        waves.count = 2;
        waves.gameObject.SetActive(true);

        Scene.Box("Pickup", new Vector3(0, 0.5f, 3), "Finish", true);
        var crate = Scene.Make("Crate", new Vector3(5, 6, 5));
        crate.AddComponent<hitdown>();
        crate.SetActive(true);

        var basic = hero.GetComponent<Basic_anim>();
        basic.can_move = true;
        basic.Target = boss;
        var con = Scene.Make("Console", Vector3.zero);
        var text = con.AddComponent<Text>();
        con.AddComponent<console>().tt = text;
        con.GetComponent<console>().basic = basic;
        con.SetActive(true);
        var clk = Scene.Make("Clock", Vector3.zero);
        var img = clk.AddComponent<Image>();
        clk.AddComponent<clock>().FinishTime = 2;
        clk.SetActive(true);

        var ci = hero.GetComponent<cible>();
        hero.GetComponent<info>().hitme();
        // Scene.Hero ties the hero to easy.inpot[0], so holding v at -1 drives it for the next
        // second; it is set back to 0 once Engine.Run(1) returns.
        easy.me.inpot[0].v = -1;
        // The grenade starts at the hero and aims at a point on the ground's top (y = -0.5), 21
        // units along z.
        Scene.Grenade(hero.transform.position, new Vector3(0, -0.5f, 21)).SizeExplosion = 3;
        // Run rounds 1 / 0.02 to 50 frames.
        Engine.Run(1);
        easy.me.inpot[0].v = 0;
        Console.WriteLine($"t={Time.time:0.0} hero at {hero.transform.position}, hit_pos at {easy.me.hit_pos.position}, target {ci.Target.name}, score {easy.me.score}");

        Engine.Run(1.5f);
        var spawned = perso.transform.GetComponentInChildren<info>();
        spawned.hitme();
        hero.GetComponent<deplace>().automatique = true;
        // Each pass is one 0.02 s frame: after the 2.5 s already run, about 1375 passes reach 30
        // s, and the loop stops sooner once easy.finish stores an end message.
        for (int i = 0; Time.time < 30 && easy.me.end == ""; i++)
        {
            // Every 25 frames, that is every 0.5 s of game time, the hero fires by name, as the
            // game's input would.
            if (i % 25 == 0) weapon.use_by_name("shoot");
            // Every 250 frames (5 s), the first pass included, a status line is printed.
            if (i % 250 == 0)
                Console.WriteLine($"t={Time.time:0.0} hero at {hero.transform.position} targets {(ci.Target ? ci.Target.name : "none")}, life {Life(hero)}; Bot1 {Life(bots[0])}, Bot2 {Life(bots[1])}, Boss {Life(boss)}");
            Engine.Step();
        }

        Console.WriteLine($"t={Time.time:0.0} end: score {easy.me.score}, kills {easy.me.bot_kill}, youwin {easy.me.youwin}, ilvl {GameManager.me.ilvl}, fakeloot {GameManager.me.fakeloot}");
        Console.WriteLine($"hero life {Life(hero)}, shared life {GameManager.me.life:0}, damage counted {easy.me.total_dmg:0}, perso level {GameManager.me.perso[0].level}");
        Console.WriteLine($"loot dropped: {string.Join(", ", GameObject.FindGameObjectsWithTag("Loot").Select(d => d.GetComponent<PlayerLoot>().iam))}; wave objects standing: {GameObject.FindGameObjectsWithTag("Finish").Length}");
        Console.WriteLine($"crate at {crate.transform.position}; console \"{text.text}\"; clock fill {img.fillAmount}");
        Console.WriteLine(easy.me.end == "" ? "the game goes on" : "game over: " + easy.me.end);
    }
}
