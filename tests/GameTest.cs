using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start's commands on the scenes that play/ builds, with PlayerPrefs in a temporary file.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        foreach (var key in Enum.GetValues<KeyCode>()) { Input.SetKey(key, false); }
        Input.mousePosition = default;
    }

    public void Dispose() { File.Delete(PlayerPrefs.path); }

    protected static string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var command in commands) { Program.Run(command, output); }
        return output.ToString();
    }

    /// <summary>Starts the game and clicks Play; a level other than 0 is first saved as progress.</summary>
    protected static PlayerController StartLevel(int lvl = 0, int hp = 100, int agility = 20, int points = 0, int spellLevel = 0)
    {
        if (lvl > 0)
        {
            foreach (var (key, value) in new[] { ("lvl", lvl), ("strength", 20), ("agility", agility), ("constitution", 20), ("armor", 10), ("hp", hp),
                ("statPoints", points), ("talentPoints", points), ("needExp", 150), ("Q-SpellLvl", spellLevel), ("W-SpellLvl", spellLevel), ("E-SpellLvl", spellLevel), ("R-SpellLvl", spellLevel) })
            {
                PlayerPrefs.SetInt(key, value);
            }
            PlayerPrefs.SetString("weaponName", "Low_weapons");
            PlayerPrefs.SetFloat("weaponAttSpeed", 1);
        }
        Program.Start(Scenes.Game);
        Run("click /Canvas/Play", "wait 0.1");
        return GameObject.Find("/Player").GetComponent<PlayerController>();
    }

    /// <summary>The first enemy, once it has risen and been activated.</summary>
    protected static EnemyAI Enemy(string name = "Enemy")
    {
        Run("wait 1.5");
        return GameObject.Find("/" + name).GetComponent<EnemyAI>();
    }

    protected static string Aim(Component target)
    {
        var p = target.transform.position;
        return FormattableString.Invariant($"mouse {p.x} {p.z}");
    }

    protected static int Count(string screen, string prefix) { return screen.Split('\n').Count(l => l.StartsWith(prefix)); }
}
