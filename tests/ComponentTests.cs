/*
 * Runs the game's components in a small scene and checks what each one does over simulated frames.
 * xUnit makes a new instance for every test, so the constructor rebuilds the scene with
 * Scene.World before each one. The tests then add objects through Scene, advance time with
 * Engine.Step and Engine.Run, and assert on positions, stats and objects found by name. The scene
 * lives in static state (Engine.objects, easy.me, GameManager.me, Camera.main), so the assembly
 * attribute runs the tests one at a time and no two of them touch it at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each thing a scene gets from the components: a small scene of the game's classes run on the frame loop.</summary>
public class ComponentTests
{
    public ComponentTests() => Scene.World();

    /// <summary>
    /// Searches all of Engine.objects, inactive ones included. Instantiate names each copy with
    /// (Clone) added, which is how tests pick out spawned objects. An object stays listed after
    /// Object.Destroy until the deferred kill removes it.
    /// </summary>
    internal static GameObject[] Named(string name) => Engine.objects.Where(g => g.name == name).ToArray();

    /// <summary>
    /// A character tagged GameController with its damage popups turned off. Life is written after
    /// SetActive, so the test's value is the one in place when the scene runs.
    /// </summary>
    internal static info Bot(Vector3 pos, float life)
    {
        var g = Scene.Character("Bot", pos, "GameController");
        g.GetComponent<info>().see_txt = false;
        g.SetActive(true);
        g.GetComponent<info>().life = life;
        return g.GetComponent<info>();
    }

    /// <summary>
    /// A character tagged Player standing at height 0.5. The damage tests read its pow_atk back as
    /// the damage it deals.
    /// </summary>
    internal static info Shooter(float pow_atk)
    {
        var g = Scene.Character("Shooter", new Vector3(0, 0.5f, 0), "Player");
        g.SetActive(true);
        g.GetComponent<info>().pow_atk = pow_atk;
        return g.GetComponent<info>();
    }

    [Fact]
    public void Bot_targets_the_nearest_player_and_a_closer_one_within_a_second()
    {
        // Near is about 5.83 away in space at (0, 3, 5) but 5 away on the ground, and
        // target_distance must be 5, so height is left out; Far at 10 loses to it.
        var bot = Scene.Character("Bot", Vector3.zero, "Untagged");
        bot.GetComponent<info>().bot = true;
        bot.SetActive(true);
        var c = bot.GetComponent<cible>();
        Scene.Box("Far", new Vector3(0, 0, 10), "Player");
        var near = Scene.Box("Near", new Vector3(0, 3, 5), "Player");
        Engine.Step();
        Assert.Same(near, c.Target);
        Assert.Equal(5, c.target_distance, 3);
        // Closer, added later at distance 2, must take over within a second. Special_Target then
        // switches at once to the GameController-tagged Zone, though it is the farthest at 20.
        var closer = Scene.Box("Closer", new Vector3(2, 0, 0), "Player");
        Engine.Run(1);
        Assert.Same(closer, c.Target);
        var zone = Scene.Box("Zone", new Vector3(0, 0, 20), "GameController");
        c.Special_Target(Tagg.GameController);
        Assert.Same(zone, c.Target);
    }

    [Fact]
    public void Pushing_forward_moves_the_hero_away_from_the_camera_with_hit_pos()
    {
        // From (-10, 10, 0) looking at the origin, the camera faces +x on the ground, so forward
        // for the hero means growing x.
        Camera.main.transform.position = new Vector3(-10, 10, 0);
        Camera.main.transform.LookAt(Vector3.zero);
        var hero = Scene.Hero(new Vector3(0, 0.5f, 0));
        hero.SetActive(true);
        // A v of -1 on the first input counts as pushing forward. After one second x must exceed 2
        // while z and the height 0.5 stay put, and hit_pos must stay within 0.5 of the hero.
        easy.me.inpot[0].v = -1;
        Engine.Run(1);
        Vector3 p = hero.transform.position;
        Assert.True(p.x > 2 && Mathf.Abs(p.z) < 0.01f && Mathf.Abs(p.y - 0.5f) < 0.01f, p.ToString());
        Assert.True(Vector3.Distance(easy.me.hit_pos.position, p) < 0.5f);
    }

    [Fact]
    public void Automatic_hero_turns_to_its_target_and_stops_within_zone_aggro()
    {
        // Console output is captured so the test fails if anything printed an exception during the
        // run. The finally block restores the real console even when an assertion throws.
        var log = new System.IO.StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            var hero = Scene.Hero(new Vector3(0, 0.5f, 0));
            hero.GetComponent<deplace>().automatique = true;
            var walker = Scene.Character("Walker", new Vector3(16, 0.5f, 16), "Player");
            walker.GetComponent<deplace>().automatique = true;
            // The walker moves with a CharacterController in place of its NavMeshAgent. The
            // Engine.Step lets the deferred Destroy remove the agent before the walker is
            // activated.
            walker.AddComponent<CharacterController>();
            Object.Destroy(walker.GetComponent<NavMeshAgent>());
            Engine.Step();
            hero.SetActive(true);
            walker.SetActive(true);
            // Both characters start about 11.3 from this target at (8, 0.5, 8) and must end 1 to
            // 2.5 from it after five seconds. In the following second the hero must not move more
            // than 0.01.
            var target = Scene.Box("Target", new Vector3(8, 0.5f, 8), "GameController");
            Engine.Run(5);
            Vector3 p = hero.transform.position;
            Assert.InRange(Vector3.Distance(p, target.transform.position), 1, 2.5f);
            Assert.InRange(Vector3.Distance(walker.transform.position, target.transform.position), 1, 2.5f);
            Engine.Run(1);
            Assert.True(Vector3.Distance(p, hero.transform.position) < 0.01f);
            var struck = walker.GetComponent<info>();
            float life = struck.life;
            // Damage from a Shooter with pow_atk 5 must cost exactly 5 life.
            struck.takedmg(Shooter(5));
            Assert.Equal(life - 5, struck.life);
            Assert.DoesNotContain("Exception", log.ToString());
        }
        finally
        {
            System.Console.SetOut(console);
        }
    }

    [Fact]
    public void Bot_chases_its_target_and_halts_on_move_stop_and_info_stop()
    {
        var bot = Bot(new Vector3(0, 0.5f, 10), 60);
        Scene.Box("Player", new Vector3(0, 0.5f, 0), "Player");
        // Starting 10 from the player, the bot must be between 7.5 and 8.5 on z after two seconds.
        Engine.Run(2);
        float z = bot.transform.position.z;
        Assert.InRange(z, 7.5f, 8.5f);
        // move_stop must hold the bot still for at least 0.3 seconds. By 0.5 seconds it must be
        // released, with z dropped by more than 0.1.
        bot.GetComponent<deplace>().move_stop();
        Engine.Run(0.3f);
        Assert.Equal(z, bot.transform.position.z, 4);
        Engine.Run(0.2f);
        Assert.True(bot.transform.position.z < z - 0.1f);
        // Setting stop on info must halt the bot for a whole second.
        bot.stop = true;
        z = bot.transform.position.z;
        Engine.Run(1);
        Assert.Equal(z, bot.transform.position.z, 4);
    }

    [Fact]
    public void Probes_measure_the_ground_find_what_is_ahead_and_turn()
    {
        var g = Scene.Make("Probe", new Vector3(0, 1, 0));
        var d = g.AddComponent<deplace>();
        g.SetActive(true);
        Engine.Step();
        // Over the world's ground, from height 1, the probe must read a ground distance of 6.5.
        // OnGroud is false at first and turns true once hit_ground_distance_set_bool is set to 7,
        // above that reading.
        d.hit_ground();
        Assert.Equal(6.5f, d.hit_ground_distance, 3);
        Assert.False(d.OnGroud);
        d.hit_ground_distance_set_bool = 7;
        d.hit_ground();
        Assert.True(d.OnGroud);
        var wall = Scene.Box("Wall", new Vector3(0, 1.35f, 0.8f));
        // The wall sits 0.8 ahead at about the probe's height on layer 8, and hit_forward must
        // return it.
        wall.layer = 8;
        Assert.Same(wall, d.hit_forward());
        // With speed_rotation 100, a single lookme call must turn the probe fully toward a box on
        // +x.
        d.speed_rotation = 100;
        d.lookme(Scene.Box("Side", new Vector3(5, 1, 0)));
        Assert.True(g.transform.forward.x > 0.99f);
    }

    [Fact]
    public void Weapon_fires_a_missile_with_its_settings_after_use_by_name()
    {
        var owner = Shooter(5);
        var w = Scene.Weapon(owner.gameObject);
        w.atk = 3;
        w.homming = true;
        var target = Scene.Box("Target", new Vector3(10, 0.5f, 0), "GameController");
        Engine.Step();
        // The missile must not exist 0.25 seconds after use_by_name, and exactly one must exist by
        // 0.35 seconds.
        w.use_by_name("shoot");
        Engine.Run(0.25f);
        Assert.Empty(Named("Missile(Clone)"));
        Engine.Run(0.1f);
        var m = Named("Missile(Clone)").Single().GetComponent<gMissile>();
        // The copy must carry speed 15, the weapon's atk of 3, the owner as both root and mono,
        // homming on, and the GameController box as target.
        Assert.Equal((15f, 3, owner.gameObject, true, owner, target), (m.speed, m.atk, m.root, m.homming, m.mono, m.target));
        Assert.True(w.GetComponent<AudioSource>().isPlaying);
        Assert.True(w.obj_effect.activeSelf);
    }

    [Fact]
    public void Missile_homes_briefly_then_hits_another_character_once_with_the_owner_damage()
    {
        var owner = Shooter(7);
        var victim = Bot(new Vector3(6, 0.5f, 6), 20);
        victim.gameObject.AddComponent<BoxCollider>();
        // A copy of the weapon's missile prefab starts at (0, 0, 2) facing +z. The victim at (6,
        // 0.5, 6) lies toward +x, so forward.x above 0.7 after 0.1 seconds shows the missile
        // turned.
        var m = ((GameObject)Object.Instantiate(Scene.Weapon(owner.gameObject).missile, new Vector3(0, 0, 2), Quaternion.identity)).GetComponent<gMissile>();
        m.speed = 10;
        m.mono = owner;
        m.homming = true;
        m.target = victim.gameObject;
        Engine.Run(0.1f);
        Assert.True(m.transform.forward.x > 0.7f);
        Engine.Run(0.2f);
        // Homing must be off by 0.3 seconds. The hit must then cost the owner's 7 exactly once, 20
        // to 13, destroy the missile and leave one explosion.
        Assert.False(m.homming);
        Engine.Run(1);
        Assert.Equal(13, victim.life);
        Assert.False(m);
        Assert.Single(Named("Explosion(Clone)"));
    }

    [Fact]
    public void Grenade_jumps_falls_then_blasts_characters_in_range()
    {
        var victim = Bot(new Vector3(0, 0.5f, 6), 100);
        var body = victim.gameObject.AddComponent<Rigidbody>();
        var far = Bot(new Vector3(0, 0.5f, 30), 100);
        var gr = Scene.Grenade(new Vector3(0, 0.5f, 0), new Vector3(0, -0.5f, 9));
        // The grenade must rise above height 3 within a second, and by 1.4 seconds have both its
        // box collider and gravity on.
        Engine.Run(1);
        Assert.True(gr.transform.position.y > 3);
        Engine.Run(0.4f);
        Assert.True(gr.box.enabled && gr.rig.useGravity);
        Engine.Run(0.7f);
        // By 2.1 seconds the blast must cost the victim at 6 exactly 50 and the one at 30 nothing.
        // It must also push the victim's Rigidbody above speed 1, play the grenade's clip through
        // Sonman and leave one particle clone.
        Assert.Equal((50f, 100f), (victim.life, far.life));
        Assert.True(body.velocity.magnitude > 1);
        Assert.Same(gr.son.clip, Sonman.me.GetComponent<AudioSource>().clip);
        Assert.Single(Named("Particle(Clone)"));
    }

    [Fact]
    public void Setup_gives_player_bot_and_boss_their_stats_at_the_level()
    {
        // At inlevel 2 the boss takes life_by_level[2], which is 120, and an attack of 100 / 58.
        // The player gets 100 life and 7 attack, also held in total_dmg, and a plain bot gets 80
        // life and 4 attack.
        GameManager.me.inlevel = 2;
        var hero = Scene.Hero(new Vector3(0, 0.5f, 0));
        hero.SetActive(true);
        var bot = Bot(new Vector3(5, 0.5f, 5), 0);
        bot.dosetup = true;
        var boss = Bot(new Vector3(-5, 0.5f, 5), 0);
        boss.dosetup = boss.boss = true;
        boss.life_by_level = new[] { 80, 100, 120 };
        Engine.Step();
        var player = hero.GetComponent<info>();
        Assert.Equal((100f, 7f, 7f), (player.life, player.pow_atk, easy.me.total_dmg));
        Assert.Equal((80f, 4f), (bot.life, bot.pow_atk));
        Assert.Equal((120f, 100f / 58), (boss.life, boss.pow_atk));
    }

    [Fact]
    public void Damage_entries_cost_life_with_energy_popup_and_hit_flag()
    {
        var attacker = Shooter(5);
        easy.me.scriptplayer = attacker;
        var bot = Bot(new Vector3(5, 0.5f, 5), 60);
        bot.see_txt = true;
        Engine.Step();
        // The three damage calls together must cost 15 of the 60 life, leaving 45. They must also
        // set Energie to 10 and the animator's hit flag.
        bot.takethis(4);
        bot.takedmgb();
        bot.takedmg(attacker);
        Assert.Equal((45f, 10), (bot.life, bot.Energie));
        Assert.True(bot.GetComponent<Animator>().GetBool("hit"));
        // Exactly one popup must appear. After 0.2 seconds its text reads between 30 and 54 with
        // boost set, and it is gone after another second.
        var txt = Named("txt_dmg(Clone)").Single();
        Engine.Run(0.2f);
        Assert.InRange(int.Parse(txt.GetComponent<Text>().text), 30, 54);
        Assert.True(txt.GetComponent<txtdmg>().boost);
        // hit must cost 10, taking life from 45 to 35.
        bot.hit();
        Assert.Equal(35, bot.life);
        Engine.Run(1);
        Assert.False(txt);
    }

    [Fact]
    public void Bot_death_strips_the_body_rewards_once_and_removes_it()
    {
        var bot = Bot(new Vector3(5, 0.5f, 5), 10);
        bot.destroy_after = 1;
        bot.gameObject.AddComponent<MecaBot>();
        var anim = bot.gameObject.AddComponent<Basic_anim>();
        anim.car = bot.gameObject.AddComponent<CharacterController>();
        anim.fake_target = new GameObject("Aim").transform;
        Engine.Step();
        // The second lethal hit lands on a dead bot, so bot_kill and the level reward must each
        // count only once, giving 1 and 1.
        bot.takethis(20);
        bot.takethis(20);
        Engine.Step();
        Assert.Equal("Untagged", bot.tag);
        // The ?? chain tests for a real null, not Unity's destroyed-null, so each component must
        // be gone from the object's list and not merely marked destroyed.
        Assert.Null(bot.GetComponent<NavMeshAgent>() ?? bot.GetComponent<Collider>() ?? bot.GetComponent<deplace>() ?? bot.GetComponent<cible>() ?? (Object)bot.GetComponent<MecaBot>());
        Assert.False(anim.fake_target);
        Assert.Equal((1, 1), (easy.me.bot_kill, GameManager.me.perso[0].level));
        // The bot itself must be gone once destroy_after, 1 second, has passed.
        Engine.Run(1);
        Assert.False(bot);
    }

    [Fact]
    public void Selection_flags_the_selected_and_retargets_the_one_left_to_it()
    {
        var a = Shooter(5);
        var b = Shooter(5);
        // hitme must select a and point its target at hit_pos. Selecting b must then clear a's
        // flag and make b a's target.
        a.hitme();
        Engine.Step();
        Assert.True(a.select);
        Assert.Same(easy.me.hit_pos.gameObject, a.GetComponent<cible>().Target);
        b.hitme();
        Engine.Step();
        Assert.Equal((false, true), (a.select, b.select));
        Assert.Same(b.gameObject, a.GetComponent<cible>().Target);
    }

    [Fact]
    public void Spawners_spawn_the_perso_loot_by_level_and_waves_while_the_zone_is_clear()
    {
        var perso = Scene.Spawner(new Vector3(-20, 0.5f, 0));
        perso.inperso = true;
        perso.gameObject.SetActive(true);
        // Loot drops must land at this Respawn point's z, which is 20.
        var point = Scene.Make("Respawn", new Vector3(20, 0, 20), "Respawn");
        point.SetActive(true);
        var loot = Scene.Spawner(Vector3.zero, Scene.Drop());
        loot.ByIlvl = true;
        loot.gameObject.SetActive(true);
        var gem = Engine.Prefab(Scene.Make("Gem", Vector3.zero));
        gem.AddComponent<BoxCollider>();
        var waves = Scene.Spawner(new Vector3(40, 0.5f, 0), gem);
        waves.count = 2;
        waves.gameObject.SetActive(true);
        Engine.Run(1);
        // Within a second the perso spawner must have exactly one Perso clone parented to it.
        Assert.Same(perso.transform, Named("Perso(Clone)").Single().transform.parent);
        Engine.Run(7);
        var drops = Named("Drop(Clone)");
        // Seven more seconds must give 3 to 6 drops. Each must show the icon of invo.me.all at
        // index iam minus 100.
        Assert.InRange(drops.Length, 3, 6);
        Assert.All(drops, d => Assert.Same(invo.me.all[d.GetComponent<PlayerLoot>().iam - 100].GetComponent<Loot>().icon, d.GetComponent<SpriteRenderer>().sprite));
        Assert.All(drops, d => Assert.Equal(point.transform.position.z, d.transform.position.z));
        // Two gems must appear and stay two while they live. After they are destroyed, eight
        // seconds must bring two back, and deactivating the spawner must remove them after one
        // step.
        Assert.Equal(2, Named("Gem(Clone)").Length);
        Engine.Run(8);
        Assert.Equal(2, Named("Gem(Clone)").Length);
        foreach (var g in Named("Gem(Clone)")) Object.Destroy(g);
        Engine.Run(8);
        Assert.Equal(2, Named("Gem(Clone)").Length);
        waves.gameObject.SetActive(false);
        Engine.Step();
        Assert.Empty(Named("Gem(Clone)"));
    }

    [Fact]
    public void Touching_Finish_adds_to_score_and_MainCamera_to_score_distance()
    {
        Scene.Box("Hitter", new Vector3(0, 5, 0)).AddComponent<hit>();
        // A hit box touching a Finish gem 0.5 away must add between 150 and 299 to score.
        Scene.Box("Gem", new Vector3(0, 5, 0.5f), "Finish", true);
        Engine.Step();
        Assert.InRange(easy.me.score, 150, 299);
        // The camera, given a collider and moved 0.5 from the hitter, must add the same range to
        // score_distance.
        Camera.main.gameObject.AddComponent<BoxCollider>();
        Camera.main.transform.position = new Vector3(0, 5, -0.5f);
        Engine.Step();
        Assert.InRange(easy.me.score_distance, 150, 299);
    }

    [Fact]
    public void Hitdown_drops_the_object_onto_the_ground()
    {
        var crate = Scene.Make("Crate", new Vector3(3, 6, 3));
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<hitdown>();
        crate.SetActive(true);
        // One step must drop the crate from height 6 to -0.5.
        Engine.Step();
        Assert.Equal(-0.5f, crate.transform.position.y, 3);
    }

    [Fact]
    public void Clock_drains_its_fill_over_FinishTime()
    {
        var g = Scene.Make("Clock", Vector3.zero);
        var img = g.AddComponent<Image>();
        g.AddComponent<clock>().FinishTime = 2;
        g.SetActive(true);
        // With FinishTime 2, fill must be half after one second. At 2.5 seconds it must be exactly
        // 0, not negative.
        Engine.Run(1);
        Assert.Equal(0.5f, img.fillAmount, 3);
        Engine.Run(1.5f);
        Assert.Equal(0, img.fillAmount);
    }

    [Fact]
    public void Console_shows_can_move_and_the_target_name()
    {
        var anim = Scene.Box("Anim", Vector3.zero).AddComponent<Basic_anim>();
        anim.can_move = true;
        anim.Target = Scene.Box("Boss", Vector3.zero);
        var g = Scene.Make("Console", Vector3.zero);
        var c = g.AddComponent<console>();
        c.tt = g.AddComponent<Text>();
        c.basic = anim;
        g.SetActive(true);
        // The text must be can_move and the target's name joined with nothing between: True and
        // Boss give TrueBoss.
        Engine.Step();
        Assert.Equal("TrueBoss", c.tt.text);
    }
}
