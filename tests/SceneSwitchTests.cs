/*
 * Tests the scene switch end to end: reaching level 3 shows it, clicking saves progress and fades
 * before loading build index 2 with levels kept, and from there it wraps back to index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneSwitchTests : GameTest
{
    static void LevelUpTo(int lvl)
    {
        var enemy = Enemy();
        enemy.Activate(null, 10);
        var player = GameObject.Find("/Player").GetComponent<PlayerController>();
        // Kills the same enemy until the player reaches lvl; if already there, nothing happens.
        while (player.GetLvl() < lvl) { player.RewardKill(enemy); }
    }

    [Fact]
    public void FromLevelThreeTheSwitchSavesFadesAndLoadsTheNextSceneThenWraps()
    {
        StartLevel(lvl: 2, spellLevel: 1);
        LevelUpTo(3);

        Assert.Contains("/Canvas/Scene_switch/Text: Next area", Run("screen"));
        Run("click /Canvas/Scene_switch");
        Assert.Contains("lvl\t3", System.IO.File.ReadAllText(PlayerPrefs.path));
        Assert.True(GameObject.Find("/Canvas/FadeOut") != null);
        Run("wait 0.9");
        // At 0.9 seconds the old scene is still active, so the load lands between 0.9 and 1.1
        // seconds.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        var screen = Run("wait 0.2", "screen");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("/Canvas/HP/Text: Lv. 3", screen);
        Assert.Contains("/Canvas/BottomPanel/QSpell/Text: Lv. 1", screen);
        Assert.Contains("/Canvas/BottomPanel/TalentPoints: Talent points: 2", screen);
        Assert.Contains("/Canvas/Scene_switch/Text: Next area", screen);

        LevelUpTo(4);
        Run("click /Canvas/Scene_switch", "wait 1.1");
        // From index 2 the switch returns to index 1.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("/Canvas/HP/Text: Lv. 4", Run("wait 0.1", "screen"));
    }
}
