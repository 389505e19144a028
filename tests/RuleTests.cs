/*
 * Each test drives components directly in a fresh scene, advances simulated time with Engine.Run
 * where timing matters, and checks public fields and cloned object names.
 */
using UnityEngine;
using Xunit;
using static ComponentTests;

/// <summary>The rules and branches that the components' work rests on.</summary>
public class RuleTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from this world.
    /// </summary>
    public RuleTests() => Scene.World();

    [Fact]
    public void Boss_level_beyond_the_table_takes_its_last_entry()
    {
        // Level 5 is past the two-entry table, so life takes the last entry, 100, and attack power
        // 100/55.
        GameManager.me.inlevel = 5;
        var boss = Bot(Vector3.zero, 0);
        boss.life_by_level = new[] { 80, 100 };
        boss.setup_boss();
        Assert.Equal((100f, 100f / 55), (boss.life, boss.pow_atk));
    }

    [Fact]
    public void Hits_within_a_tenth_of_a_second_are_ignored_and_player_hits_cost_the_shared_life_unscaled()
    {
        var attacker = Shooter(5);
        var player = Shooter(0);
        player.life = 100;
        GameManager.me.factor_degat_multiple = 3;
        player.takedmg(attacker);
        // This repeat falls inside the tenth-of-a-second window and is ignored, so one hit of 5
        // times 3 leaves the player at 85.
        player.takedmg(attacker);
        Assert.Equal((85f, 95f), (player.life, GameManager.me.life));
        // After 0.12 s the window has passed, so the third hit lands: 85 - 15 = 70.
        Engine.Run(0.12f);
        player.takedmg(attacker);
        Assert.Equal(70, player.life);
    }

    [Fact]
    public void Self_hits_are_ignored_only_while_alive()
    {
        var bot = Bot(Vector3.zero, 60);
        bot.see_txt = true;
        bot.takedmg(bot);
        Assert.Empty(Named("txt_dmg(Clone)"));
        // Once dead, the self-hit shows one damage text, yet life stays 60.
        bot.dead = true;
        bot.takedmg(bot);
        Assert.Single(Named("txt_dmg(Clone)"));
        Assert.Equal(60, bot.life);
    }

    [Fact]
    public void Boss_death_wins_and_end_on_dead_finishes_the_game()
    {
        var boss = Bot(Vector3.zero, 10);
        boss.boss = boss.end_on_dead = true;
        boss.takethis(20);
        Assert.True(easy.me.youwin);
        Assert.InRange(easy.me.score, 2500, 4999);
        // The boss kill is not counted in bot_kill.
        Assert.Equal((1, 1, 0), (GameManager.me.ilvl, GameManager.me.fakeloot, easy.me.bot_kill));
        Assert.Equal("Bot End ", easy.me.end);
    }

    [Fact]
    public void Ammunition_runs_out_then_refills_after_each_recharge_delay()
    {
        var w = Scene.Weapon(Shooter(5).gameObject);
        w.shoot = true;
        w.fireRate = 0.1f;
        w.munition_max = 2;
        w.timeRecharge = 1;
        // At 0.1 s per shot both rounds are gone by 0.5 s; the 1 s recharge is unfinished at 1.1
        // s, and two more shots follow by 1.6 s.
        Engine.Run(0.5f);
        Assert.Equal(2, Named("Missile(Clone)").Length);
        Engine.Run(0.6f);
        Assert.Equal(2, Named("Missile(Clone)").Length);
        Engine.Run(0.5f);
        Assert.Equal(4, Named("Missile(Clone)").Length);
        Engine.Run(0.8f);
        Assert.Equal(4, Named("Missile(Clone)").Length);
    }

    [Fact]
    public void Missile_blast_and_collision_hits_deal_the_owner_damage()
    {
        var owner = Shooter(7);
        var near = Bot(new Vector3(5, 0.5f, 0), 20);
        near.gameObject.AddComponent<Rigidbody>();
        var struck = Bot(new Vector3(-5, 0.5f, 0), 20);
        var m = ((GameObject)Object.Instantiate(Scene.Weapon(owner.gameObject).missile, new Vector3(0, 0, 3), Quaternion.identity)).GetComponent<gMissile>();
        m.mono = owner;
        m.root = owner.gameObject;
        m.Explo_send_takedmg = m.colli = true;
        // The trigger sets off the blast for the near bot and the collision hits the other; each
        // loses the owner's 7, so 20 - 7 = 13.
        m.OnTriggerEnter(Camera.main.gameObject.AddComponent<BoxCollider>());
        m.OnCollisionEnter(new Collision { gameObject = struck.gameObject });
        Assert.Equal((13f, 13f), (near.life, struck.life));
    }

    [Fact]
    public void Spawner_flags_incar_wins_Active_Obj_turns_one_on_and_one_spawns_on_enable()
    {
        var choice = Scene.Make("Choice", Vector3.zero);
        var s = Scene.Spawner(Vector3.zero, choice);
        s.inperso = s.random_perso = s.random_car = s.incar = s.Active_Obj = true;
        s.gameObject.SetActive(true);
        var once = Scene.Spawner(new Vector3(10, 0, 0), Engine.Prefab(Scene.Make("One", Vector3.zero)));
        once.onenab = once.instance_seulement_un = true;
        once.gameObject.SetActive(true);
        // The onenab spawner has already made its one clone on enable, before any time runs.
        Assert.Single(Named("One(Clone)"));
        Engine.Run(0.1f);
        // With every flag set, incar wins: the Car clone is parented to the spawner, no Perso
        // spawns, and Active_Obj turns choice on.
        Assert.Same(s.transform, Named("Car(Clone)")[0].transform.parent);
        Assert.Empty(Named("Perso(Clone)"));
        Assert.True(choice.activeSelf);
    }
}
