using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program as the example does, from scene 0, with its own settings file.
public class GameTests
{
    const string Start = "click /Canvas/MenuPanel/Buttons/Start";
    StringWriter console = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "tile-game-tests.txt");
        File.Delete(PlayerPrefs.file);
        Console.SetOut(console);
        Restart();
    }

    // A new start of the program: only the settings file is kept.
    static void Restart()
    {
        Const.isBgmOn = false;
        Program.Start();
    }

    static string Do(string line)
    {
        Assert.True(Program.Command(line), line);
        Program.Second();
        return Program.Screen();
    }

    int Played(string sound)
    {
        return console.ToString().Split(sound).Length - 1;
    }

    [Fact]
    public void MenuOpensAndStartsTheMusicOnce()
    {
        string screen = Program.Screen();
        Assert.Contains("[/Canvas/MenuPanel/Buttons/Start]", screen);
        Assert.Contains("[/Canvas/MenuPanel/Buttons/Option]", screen);
        Assert.Contains("[/Canvas/MenuPanel/Buttons/Exit]", screen);
        Assert.DoesNotContain("OptionPanel", screen);
        Assert.Equal(1, Played("play Bgm: music looped"));
    }
}
