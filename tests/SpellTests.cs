/*
 * Each test starts a level with a chosen player level, HP, spell level or points, drives it
 * through Run with scripted key presses, clicks and waits, and checks the returned screen dump or
 * HP values. Together the tests cover spell damage, healing and Berserk, the learned-and-cooldown
 * rule for casting, spending points on stats and talents, and which key index a talent point goes
 * to.
 */
using Xunit;

public class SpellTests : GameTest
{
    [Fact]
    public void ThunderBallAndWhityBombDamageHealHealsAndBerserkDoublesDamageForItsDuration()
    {
        var player = StartLevel(lvl: 2, hp: 50, spellLevel: 1);
        var enemy = Enemy();

        var screen = Run(Aim(enemy), "press Q", "wait 0.3", "screen");
        Assert.Contains("/ThunderBall at", screen);
        Assert.Contains("/Canvas/BottomPanel/QSpell/Text: Lv. 1", screen);
        Run("wait 1");
        // ThunderBall takes the enemy to 41 HP a second after it lands.
        Assert.Equal(41, enemy.GetHP());

        Assert.Contains("/WhityBomb at", Run("press W", "wait 0.5", "screen"));
        Run("wait 1");
        // WhityBomb then takes 28 more, from 41 to 13.
        Assert.Equal(13, enemy.GetHP());

        Assert.Contains("/Canvas/BottomPanel/ESpell: 15/15", Run("press E", "wait 3", "screen"));
        Run("wait 3.5");
        // The heal from E raises the player from 50 to 86 HP, a gain of 36.
        Assert.Equal(86, player.GetHP());

        screen = Run("press C", "press R", "wait 0.5", "screen");
        // Berserk doubles the base 10 - 14 range shown later to 20 - 28.
        Assert.Contains("Min-Max Damage: 20 - 28", screen);
        Assert.Contains("/Canvas/BottomPanel/RSpell: 30/30", screen);
        // 8.5 seconds after R, Berserk has ended and the range is back to base.
        screen = Run("wait 8", "screen");
        Assert.Contains("Min-Max Damage: 10 - 14", screen);
        Assert.DoesNotContain("/Canvas/BottomPanel/RSpell: 30/30", screen);
    }

    [Fact]
    public void SpellIsCastOnlyOnceLearnedAndOffCooldown()
    {
        StartLevel(lvl: 2, points: 1);
        // With Q not yet learned, pressing it spawns no ThunderBall.
        Assert.DoesNotContain("/ThunderBall", Run("mouse 0 10", "press Q", "wait 0.3", "screen"));

        Run("click /Canvas/BottomPanel/QLevelUp");
        Assert.Contains("/ThunderBall", Run("press Q", "wait 0.3", "screen"));
        // A second press right away still leaves exactly one ThunderBall on screen.
        Assert.Equal(1, Count(Run("press Q", "wait 0.3", "screen"), "/ThunderBall"));
        Run("wait 2");
        Assert.Equal(1, Count(Run("press Q", "wait 0.3", "screen"), "/ThunderBall"));
    }

    [Fact]
    public void StatAndTalentButtonsSpendPointsAndHideWhenTheyRunOut()
    {
        StartLevel(lvl: 2, points: 1);

        var screen = Run("press C", "click /Canvas/PlayerMenu/ConstitutionButton", "screen");
        Assert.Contains("/Canvas/PlayerMenu/Constitution: Constitution: 21", screen);
        Assert.Contains("/Canvas/HP: 100/105", screen);
        // Spending the only point hides the remaining stat buttons.
        Assert.DoesNotContain("/Canvas/PlayerMenu/StrengthButton", screen);
        // The HP button is also hidden once no points are left.
        Assert.DoesNotContain("/Canvas/HP/Button", screen);

        screen = Run("click /Canvas/BottomPanel/ELevelUp", "screen");
        Assert.Contains("/Canvas/BottomPanel/ESpell/Text: Lv. 1", screen);
        Assert.DoesNotContain("LevelUp", screen);
        Assert.DoesNotContain("Talent points", screen);
    }

    [Fact]
    public void TalentPointIsSpentOnlyOnAnAssignedSpellKey()
    {
        var player = StartLevel(lvl: 2, points: 1);

        // Index 4 has no spell key, so the point is not spent.
        player.SpellLevelUp(4);
        Assert.Contains("/Canvas/BottomPanel/TalentPoints: Talent points: 1", Run("screen"));
        player.SpellLevelUp(1);
        // Index 1 is W and takes the only point, so the call with 2 leaves E at level 0.
        player.SpellLevelUp(2);
        var screen = Run("wait 0.1", "screen");
        Assert.Contains("/Canvas/BottomPanel/WSpell/Text: Lv. 1", screen);
        Assert.Contains("/Canvas/BottomPanel/ESpell/Text: Lv. 0", screen);
    }
}
