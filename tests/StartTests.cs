/*
 * Starts the menu, level, or saved state through Program.Start or StartLevel, then drives input
 * through Run and reads the screen dump, active scene, save file or components. The tests cover
 * the Play button, click-to-move with a following camera, opening and closing the player and help
 * menus, saving, loading and erasing progress, hiding the roof, and the timed removal of an
 * effect.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void PlayButtonLoadsLevelOne()
    {
        Program.Start(Scenes.Game);
        Assert.Contains("/Canvas/Play/Text: Play", Run("screen"));

        var screen = Run("click /Canvas/Play", "wait 0.1", "screen");

        // Play switches to the scene with build index 1.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("/Player at (0.00, 0.00, 0.00): Player", screen);
        Assert.Contains("/Canvas/HP/Text: Lv. 1", screen);
    }

    [Fact]
    public void ClickingTheGroundWalksTheHeroThereAndTheCameraFollows()
    {
        StartLevel();

        var screen = Run("mouse 5 5", "press Mouse0", "wait 0.5", "screen");
        // Half a second in, the player has not yet reached x = 5.
        Assert.DoesNotContain("/Player at (5.00", screen);

        screen = Run("wait 1.5", "screen");
        Assert.Contains("/Player at (5.00, 0.00, 5.00)", screen);
        // With the player at (5, 0, 5), the camera sits at (5, 26.25, -9), an offset of 0 on x,
        // 26.25 up and 14 back on z.
        Assert.Contains("camera at (5.00, 26.25, -9.00)", screen);
    }

    [Fact]
    public void PlayerMenuOpensWithCOrTheHpButtonAndClosesAndHToggles()
    {
        StartLevel(lvl: 2, points: 1);
        const string menu = "/Canvas/PlayerMenu/Name: Player (Lv. 2)";

        Assert.DoesNotContain(menu, Run("screen"));
        Assert.Contains(menu, Run("press C", "screen"));
        Assert.DoesNotContain(menu, Run("press C", "screen"));
        Assert.Contains(menu, Run("click /Canvas/HP/Button", "screen"));
        Assert.DoesNotContain(menu, Run("click /Canvas/PlayerMenu/Close", "screen"));
        // Once the menu is closed, its Close button can no longer be clicked, and Run reports the
        // failure in its output.
        Assert.Contains("is missing or not active", Run("click /Canvas/PlayerMenu/Close"));

        Assert.Contains("/Canvas/HelpMenu/Save/Text: Save", Run("press H", "screen"));
        Assert.DoesNotContain("/Canvas/HelpMenu", Run("press H", "screen"));
    }

    [Fact]
    public void SaveLoadAndEraseKeepProgressInAFile()
    {
        var player = StartLevel();
        var enemy = Enemy();
        player.RewardKill(enemy);
        Run("press H", "click /Canvas/HelpMenu/Save");
        // One kill gives 50 xp, and the save file records it.
        Assert.Contains("xp\t50", File.ReadAllText(PlayerPrefs.path));

        player.RewardKill(enemy);
        // A second kill brings xp to 100, which is enough for level 2.
        Assert.Contains("/Canvas/HP/Text: Lv. 2", Run("screen"));
        var screen = Run("click /Canvas/HelpMenu/Load", "wait 0.1", "screen");
        Assert.Contains("/Canvas/XP/Text: Exp: 50/100", screen);
        // Loading restores the saved 50/100 and level 1.
        Assert.Contains("/Canvas/HP/Text: Lv. 1", screen);

        // After a load, the player is looked up again through GameObject.Find before it is used.
        player = GameObject.Find("/Player").GetComponent<PlayerController>();
        player.RewardKill(enemy);
        Run("press H", "click /Canvas/HelpMenu/Erase");
        // Erase leaves the save file empty, so the next load starts from 0 xp.
        Assert.Equal("", File.ReadAllText(PlayerPrefs.path));
        Assert.Contains("/Canvas/XP/Text: Exp: 0/100", Run("click /Canvas/HelpMenu/Load", "wait 0.1", "screen"));
    }

    [Fact]
    public void RoofHidesWhileTheHeroIsInTheHouse()
    {
        StartLevel();
        Assert.Contains("/House/Roof at", Run("screen"));
        // Walking to (-10, 0) puts the hero in the house and hides the roof, and walking back
        // shows it again.
        Assert.DoesNotContain("/House/Roof at", Run("mouse -10 0", "press Mouse0", "wait 2", "screen"));
        Assert.Contains("/House/Roof at", Run("mouse 0 0", "press Mouse0", "wait 2", "screen"));
    }

    [Fact]
    public void AutoDestroyEffectIsGoneTwoSecondsAfterItStarts()
    {
        StartLevel();
        Assert.Contains("/Effect at", Run("wait 1.8", "screen"));
        // The effect is still there at 1.8 seconds and gone by 2.0.
        Assert.DoesNotContain("/Effect at", Run("wait 0.2", "screen"));
    }
}
