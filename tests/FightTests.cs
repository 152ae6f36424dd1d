/*
 * Plays fights end to end through the GameTest helpers. Each test saves progress, starts the game
 * and drives it with mouse, key and wait commands. It then checks the printed screen lines and the
 * hero's and enemies' numbers against fixed values for the saved stats. Between them the tests
 * cover spawning, chasing, hits and misses, rewards, drops and equipping a weapon.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests : GameTest
{
    [Fact]
    public void SpawnerRaisesUpToItsLimitInsideItsPlaneAtTheHerosLevel()
    {
        StartLevel(lvl: 3);
        // This is read before Enemy waits 1.5 s, so the first spawned enemy is still below ground,
        // between 1.5 and 2 units down.
        Assert.InRange(GameObject.Find("/Enemy").transform.position.y, -2f, -1.5f);

        var enemy = Enemy();
        var p = enemy.transform.position;
        Assert.InRange(p.x, -2f, 2f);
        Assert.InRange(p.z, 13f, 17f);
        // After the wait it has risen to the terrain at y 0 and been activated at the saved level
        // 3.
        Assert.InRange(p.y, 0f, 0.05f);
        Assert.True(enemy.GetIsActivated());
        Assert.Equal(3, enemy.GetLvl());

        // Twenty seconds later, exactly three screen lines start with "/Enemy at".
        Assert.Equal(3, Count(Run("wait 20", "screen"), "/Enemy at"));
    }

    [Fact]
    public void BossHasDoubledStatsArmourTwentyAndTenHpPerConstitution()
    {
        StartLevel();
        Engine.LoadScene(2);
        var boss = Enemy("Enemy_Maya_Boss");

        Assert.IsType<MayaBossScript>(boss);
        Assert.Equal(200, boss.GetMaxHP());
        Assert.Equal(20, boss.GetAgility());
        Assert.Equal(100, boss.GetXP());
        // A 100-point hit removes only 90 of the boss's 200 HP.
        boss.TakeDamage(100);
        Assert.Equal(110, boss.GetHP());
    }

    [Fact]
    public void DetectedHeroIsChasedAndHitUntilDeathAndRReloads()
    {
        var player = StartLevel(lvl: 2, hp: 1);
        // The camera stub maps screen x and y to world x and z, so this clicks the ground at z 11,
        // toward the spawn area at z 13 to 17. The loop then waits up to 20 s for the one-HP hero
        // to die.
        Run("mouse 0 11", "press Mouse0");
        for (int i = 0; i < 20 && player.GetHP() > 0; i++) { Run("wait 1"); }

        Assert.Contains(Engine.Components<EnemyAI>(), e => e.GetIsAggro());
        var screen = Run("wait 0.1", "screen");
        Assert.True(player.GetHP() <= 0);
        Assert.Contains("/Canvas/DeathPanel: You are dead", screen);

        screen = Run("press R", "wait 0.1", "screen");
        Assert.DoesNotContain("DeathPanel", screen);
        // R reloads the level: the death panel is gone and the hero is back at the origin.
        Assert.Contains("/Player at (0.00, 0.00, 0.00)", screen);
    }

    [Fact]
    public void HoldingTheMouseOnAnEnemyKillsItForXpAndGoldThenItSinksAway()
    {
        var player = StartLevel(lvl: 2, agility: 100);
        var enemy = Enemy();

        // Aim turns the enemy's world x and z into mouse coordinates. Holding Mouse0 there shows
        // the enemy's name, level and 60/60 HP on the canvas.
        var screen = Run(Aim(enemy), "hold Mouse0", "wait 0.1", "screen");
        Assert.Contains("/Canvas/InfoPanel/InfoText: Enemy (Lv. 2)", screen);
        Assert.Contains("/Canvas/EnemyHP: 60/60", screen);
        for (int i = 0; i < 20 && enemy.GetHP() > 0; i++) { Run("wait 1"); }

        screen = Run("release Mouse0", "press C", "screen");
        // A level-2 kill gives 60 XP toward the saved need of 150, and 60 credits.
        Assert.Contains("/Canvas/XP/Text: Exp: 60/150", screen);
        Assert.Contains("/Canvas/PlayerMenu/Credits: Credits: 60", screen);
        // The body stays at ground level, sinks below -0.5 within 4 s and is destroyed within 5
        // more, after which it compares equal to null.
        Assert.True(enemy.transform.position.y > -0.1f);
        Run("wait 4");
        Assert.True(enemy.transform.position.y < -0.5f);
        Run("wait 5");
        Assert.True(enemy == null);
    }

    [Fact]
    public void HitRollBelowZeroAlwaysMissesAndAboveNinetyNineAlwaysHits()
    {
        var player = StartLevel(lvl: 2, agility: -100);
        var enemy = Enemy();
        // With agility -100, four seconds of attacks print misses and leave the enemy at its full
        // 60 HP.
        var screen = Run(Aim(enemy), "hold Mouse0", "wait 4", "screen");
        Assert.Contains("/Player/HoveringText: \"Miss !\"", screen);
        Assert.Equal(60, enemy.GetHP());

        StartLevel(lvl: 2, agility: 200);
        // A fresh start with agility 200 clicks toward the spawn area. The enemy turns aggressive,
        // yet the hero still shows 100/100 HP after 10 s.
        Run("mouse 0 14", "press Mouse0", "wait 10");
        Assert.Contains(Engine.Components<EnemyAI>(), e => e.GetIsAggro());
        Assert.Contains("/Canvas/HP: 100/100", Run("screen"));
    }

    [Fact]
    public void ArmourCutsDamageAndOnlyTheKillingHitCounts()
    {
        var player = StartLevel(lvl: 2);
        var enemy = Enemy();

        // A 20-point hit takes 19 of the enemy's 60 HP, and a 100-point hit takes 95 of the hero's
        // 100. TakeDamage returns true only for the hit that brings HP to zero or below, and the
        // hero's HP ends at -5.
        Assert.False(enemy.TakeDamage(20));
        Assert.Equal(41, enemy.GetHP());
        Assert.False(player.TakeDamage(100));
        Assert.Contains("/Canvas/HP: 5/100", Run("screen"));
        Assert.True(player.TakeDamage(10));
        Assert.False(player.TakeDamage(10));
        Assert.Equal(-5, player.GetHP());
    }

    [Fact]
    public void LargeRewardCarriesXpOverSeveralLevels()
    {
        var player = StartLevel();
        var enemy = Enemy();
        enemy.Activate(null, 40);

        // From a fresh start, this one reward raises the hero to Lv. 3 with 190/225 XP left over,
        // 12 stat points and 4 talent points.
        player.RewardKill(enemy);

        var screen = Run("press C", "screen");
        Assert.Contains("/Canvas/HP/Text: Lv. 3", screen);
        Assert.Contains("/Canvas/XP/Text: Exp: 190/225", screen);
        Assert.Contains("/Canvas/PlayerMenu/StatPoints: Stat points: 12", screen);
        Assert.Contains("/Canvas/BottomPanel/TalentPoints: Talent points: 4", screen);
        Assert.Contains("/Player/HoveringText: \"Level Up !\"", screen);
        Assert.Contains("/Canvas/Scene_switch/Text: Next area", screen);
    }

    [Fact]
    public void DroppedWeaponShowsItsBonusesAndSpaceEquipsItAndAPotionHeals()
    {
        var player = StartLevel(lvl: 2, hp: 50);
        var enemy = Enemy();
        var potion = enemy.droppable[0];
        // The drop chance is raised to 101 before the killing hit; after 1.5 s exactly one weapon
        // lies in the scene.
        enemy.dropChance = 101;
        enemy.TakeDamage(1000);
        Run("wait 1.5");

        // A potion copied onto the hero's position is picked up within 0.1 s and heals 30, from 50
        // to 80 HP.
        var touched = Object.Instantiate(potion, player.transform.position, Quaternion.identity);
        Run("wait 0.1");
        Assert.True(touched == null);
        Assert.Equal(80, player.GetHP());

        var weapon = Engine.Components<WeaponScript>().Single();
        string name = weapon.name;
        int rarity = weapon.GetRarity();
        string[] rarities = { "Common", "Uncommon", "Rare", "Epic", "Legendary" };
        var screen = Run(Aim(weapon), "wait 0.1", "screen");
        Assert.Contains($"/{name} at", screen);
        Assert.Contains($": {rarities[rarity]}", screen);
        Assert.Contains("/Canvas/InfoPanel/InfoText: " + name, screen);
        Assert.Contains($"/Canvas/InfoPanel/InfoItem: Strength <color=#C8C800FF>+ {weapon._strengthBonus}</color> | Agility <color=#C8C800FF>+ {weapon._agiBonus}", screen);
        float speed = weapon.GetLocalAttackSpeed();

        // This clicks the weapon, waits 3 s, equips it with Space and opens the character menu
        // with C. The ground copy is destroyed and the weapon hangs under RightArm in place of
        // Low_weapons. The menu shows its agility bonus and, as the multiplier, 2 minus its attack
        // speed.
        screen = Run("press Mouse0", "wait 3", "press Space", "wait 0.1", "press C", "screen");
        Assert.True(weapon == null);
        Assert.Contains($"/Player/RightArm/{name} at", screen);
        Assert.Contains($"{rarities[rarity]}", screen.Split('\n').Single(l => l.StartsWith($"/Player/RightArm/{name} at")));
        Assert.DoesNotContain("/Player/RightArm/Low_weapons", screen);
        Assert.Contains($"/Canvas/BottomPanel/Weapon_part/Agility/Text: {weapon._agiBonus}", screen);
        Assert.Contains($"(x{2 - speed})", screen);
        // Each rarity index, from Common to Legendary, maps to a tint of the weapon slot's image.
        Color[] tints = { Color.white, new Color32(127, 219, 95, 255), new Color32(107, 159, 219, 255), new Color32(175, 111, 223, 255), new Color32(239, 168, 63, 255) };
        Assert.Equal(tints[rarity], GameObject.Find("/Canvas/BottomPanel/Weapon_part/Image").GetComponent<Image>().color);

    }

    [Fact]
    public void WithoutTheDropChanceNoWeaponDrops()
    {
        StartLevel();
        var enemy = Enemy();
        // With a drop chance of 0, a killed enemy leaves no weapon.
        enemy.dropChance = 0;
        enemy.TakeDamage(1000);
        Run("wait 1.5");
        Assert.Empty(Engine.Components<WeaponScript>());
    }
}
