/*
 * Runs xUnit tests against the sliding-tile merge game through a text harness. Program.Start
 * launches from scene 0, Program.Command feeds "click path", "set path value" or "swipe dx dy"
 * lines, Program.Second advances time, and Program.Screen returns the scene as text. Settings
 * persist through a temp PlayerPrefs file that the constructor deletes, so only Restart within a
 * test carries saved values forward. Boards are injected by writing Field.oldNum and triggering
 * undo, and sounds are counted from the captured console output.
 */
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
    const string Option = "click /Canvas/MenuPanel/Buttons/Option";
    const string Back = "click /Canvas/GamePanel/Buttons/Back";
    const string Exit = "click /Canvas/GamePanel/Buttons/Exit";
    const string Continue = "click /Canvas/GamePanel/OverPanel/Continue";
    const string ToMenu = "click /Canvas/GamePanel/OverPanel/Back to Menu";
    /// <summary>
    /// A negative x with no y is read as a left swipe, as the direction theory below confirms.
    /// </summary>
    const string Left = "swipe -100 0";
    /// <summary>
    /// Two 2s at the left of the top row: a left swipe merges them into one 4 and scores 2.
    /// </summary>
    static readonly string[] TwoTwos = { "2 2 . .", ". . . .", ". . . .", ". . . ." };
    /// <summary>
    /// Collects everything written to Console, so Played can count sound messages.
    /// </summary>
    StringWriter console = new StringWriter();

    public GameTests()
    {
        // The file is deleted before Restart so no saved settings leak in from earlier tests or
        // runs.
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "tile-game-tests.txt");
        File.Delete(PlayerPrefs.file);
        // Output is redirected before the start, so the music message written on launch is
        // counted.
        Console.SetOut(console);
        Restart();
    }

    // A new start of the program: only the settings file is kept.
    static void Restart()
    {
        // Static state outlives Program.Start, so this flag is reset to make each start behave
        // like a first launch.
        Const.isBgmOn = false;
        Program.Start();
    }

    /// <summary>
    /// Asserts the command was accepted, then lets one tick of time pass before the screen is read.
    /// </summary>
    static string Do(string line)
    {
        Assert.True(Program.Command(line), line);
        Program.Second();
        return Program.Screen();
    }

    int Played(string sound)
    {
        // Splitting on the message leaves one more part than there are occurrences: "x play A y
        // play A" splits into 3 parts, giving 2.
        return console.ToString().Split(sound).Length - 1;
    }

    // Puts a known board in place through the scripts' own undo, which rebuilds every cell.
    static void SetBoard(string[] rows)
    {
        // "." becomes 0 and any other cell is parsed as a number, so "2 2 . ." becomes [2, 2, 0,
        // 0].
        Field.oldNum = Array.ConvertAll(rows, r => Array.ConvertAll(r.Split(' '), c => c == "." ? 0 : int.Parse(c)));
        GamePanel.OnBackClick();
        // The tick lets the rebuilt cells appear before Board reads them.
        Program.Second();
    }

    // The board as shown, row by row, after checking that the tiles' texts match Field.num.
    static string[] Board()
    {
        // Entries start as null, and appending to null in C# yields just the appended text.
        string[] shown = new string[Field.fieldSize], nums = new string[Field.fieldSize];
        for (int i = 0; i < Field.fieldSize; i++)
        {
            for (int j = 0; j < Field.fieldSize; j++)
            {
                // A cell holds a tile only when it has a "Number(Clone)" child; otherwise it is
                // shown as ".".
                Transform tile = Field.grids[i][j].transform.Find("Number(Clone)");
                shown[i] += (j > 0 ? " " : "") + (tile == null ? "." : tile.Find("Text").GetComponent<Text>().text);
                nums[i] += (j > 0 ? " " : "") + (Field.num[i][j] == 0 ? "." : Field.num[i][j].ToString());
            }
        }
        // Fails if any tile's text differs from Field.num at that cell.
        Assert.Equal(nums, shown);
        return shown;
    }

    static string[] Tiles()
    {
        // Splitting on both spaces and dots with empty entries removed leaves only tile values: "4
        // . 2 ." gives ["4", "2"].
        return string.Join(" ", Board()).Split(new[] { ' ', '.' }, StringSplitOptions.RemoveEmptyEntries);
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

    [Fact]
    public void OptionShowsTheSavedSettingsAndBackHidesThem()
    {
        // Saved before Restart so the new start reads them; Sound is left unsaved to show its
        // default of 60.
        PlayerPrefs.SetInt(Const.gameModel, 1);
        PlayerPrefs.SetFloat(Const.Bgm, 30);
        Restart();
        string screen = Do(Option);
        Assert.Contains("/Canvas/OptionPanel/Model = 1", screen);
        Assert.Contains("/Canvas/OptionPanel/Bgm = 30", screen);
        Assert.Contains("/Canvas/OptionPanel/Sound = 60", screen);
        Assert.DoesNotContain("OptionPanel", Do("click /Canvas/OptionPanel/Back"));
    }

    [Fact]
    public void BoardSizeIsSavedAndOutlivesTheProgram()
    {
        Do(Option);
        // Model 2 gives a 6 by 6 board, checked after a full restart too.
        Do("set /Canvas/OptionPanel/Model 2");
        Do(Start);
        Assert.Equal(6, Board().Length);
        Restart();
        Do(Start);
        Assert.Equal(6, Board().Length);
        Assert.Equal(6, Board()[5].Split(' ').Length);
    }

    [Fact]
    public void VolumesSetTheSourcesAndIconsAndAreKept()
    {
        Do(Option);
        Assert.Contains("/Canvas/OptionPanel/Bgm/Icon icon: bgm off", Do("set /Canvas/OptionPanel/Bgm 0"));
        Assert.Equal(0, AudioManager.instance.bgm.volume);
        Assert.Contains("/Canvas/OptionPanel/Sound/Icon icon: sound on", Do("set /Canvas/OptionPanel/Sound 25"));
        // Slider values run on a hundred scale: 25 sets the source volume to 0.25.
        Assert.Equal(0.25f, AudioManager.instance.sound.volume);
        // The trip through a game and back to the menu checks that the values survive a scene
        // change, not just a restart.
        Do(Start);
        Do(Exit);
        Do(ToMenu);
        Assert.Contains("/Canvas/OptionPanel/Sound = 25", Do(Option));
        Assert.Equal(0, AudioManager.instance.bgm.volume);
        Restart();
        Assert.Contains("/Canvas/OptionPanel/Bgm/Icon icon: bgm off", Do(Option));
        Assert.Equal(0.25f, AudioManager.instance.sound.volume);
    }

    [Fact]
    public void ExitOnTheMenuQuits()
    {
        Assert.True(Program.Command("click /Canvas/MenuPanel/Buttons/Exit"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void StartOpensAnEmptyBoardWithOneTile()
    {
        PlayerPrefs.SetInt(Const.bestRecord, 40);
        string screen = Do(Start);
        Assert.Equal(4, Board().Length);
        Assert.Contains(Assert.Single(Tiles()), new[] { "2", "4", "8" });
        Assert.Contains("/Canvas/GamePanel/Score/Score: 0", screen);
        Assert.Contains("/Canvas/GamePanel/BestRecord/Score: 40", screen);
        // Back starts blocked because there is no move yet to undo.
        Assert.Contains("[/Canvas/GamePanel/Buttons/Back] (blocked)", screen);
        RectTransform buttons = GameObject.Find("/Canvas/GamePanel/Buttons").GetComponent<RectTransform>();
        // The button row sits directly below the field: half the field height down, plus half its
        // own height.
        Assert.Equal(-Field.field.sizeDelta.y / 2 - buttons.sizeDelta.y / 2, buttons.localPosition.y);
    }

    [Fact]
    public void SwipeMovesMergesScoresAndAddsATile()
    {
        Do(Start);
        SetBoard(TwoTwos);
        string screen = Do(Left);
        Assert.StartsWith("4", Board()[0]);
        Assert.Equal(2, Tiles().Length);
        Assert.Contains("/Canvas/GamePanel/Score/Score: 2", screen);
        // With the default Sound of 60, the merge effect plays once at volume 0.6.
        Assert.Equal(1, Played("play SoundEffect: effect volume 0.6"));
        string[] before = Board();
        // 59 pixels on each axis is below the swipe threshold, so the board must not change.
        Do("swipe 59 -59");
        Assert.Equal(before, Board());
    }

    [Fact]
    public void BestScoreIsSavedAtOnceAndKept()
    {
        Do(Start);
        SetBoard(TwoTwos);
        Assert.Contains("/Canvas/GamePanel/BestRecord/Score: 2", Do(Left));
        // The best score is written to the settings as soon as it is beaten, not only when a game
        // ends.
        Assert.Equal(2, PlayerPrefs.GetInt(Const.bestRecord, 0));
        Assert.Contains("/Canvas/GamePanel/BestRecord/Score: 2", Do("click /Canvas/GamePanel/Buttons/Restart"));
        Do(Exit);
        Do(ToMenu);
        Assert.Contains("/Canvas/GamePanel/BestRecord/Score: 2", Do(Start));
        Restart();
        Assert.Contains("/Canvas/GamePanel/BestRecord/Score: 2", Do(Start));
    }

    [Fact]
    public void UndoRestoresTheBoardOnce()
    {
        Do(Start);
        SetBoard(TwoTwos);
        Do(Left);
        string screen = Do(Back);
        Assert.Equal(TwoTwos, Board());
        Assert.Contains("[/Canvas/GamePanel/Buttons/Back] (blocked)", screen);
        // Once the single undo is used, the blocked Back button rejects the click.
        Assert.False(Program.Command(Back));
    }

    [Fact]
    public void RestartGivesANewBoardAndScoreZero()
    {
        Do(Start);
        SetBoard(TwoTwos);
        Do(Left);
        string screen = Do("click /Canvas/GamePanel/Buttons/Restart");
        Assert.Single(Tiles());
        Assert.Contains("/Canvas/GamePanel/Score/Score: 0", screen);
        Assert.Equal(0, GamePanel.score);
    }

    [Fact]
    public void ExitPromptBlocksPlayUntilContinueOrBackToMenu()
    {
        Do(Start);
        Assert.Contains("/Canvas/GamePanel/OverPanel/Text: Are You Exit ?", Do(Exit));
        // While the exit prompt is shown, both swipes and Restart are rejected.
        Assert.False(Program.Command(Left));
        Assert.False(Program.Command("click /Canvas/GamePanel/Buttons/Restart"));
        Assert.DoesNotContain("Are You Exit", Do(Continue));
        Assert.True(Program.Command(Left));
        Program.Second();
        Do(Exit);
        Assert.Contains("[/Canvas/MenuPanel/Buttons/Start]", Do(ToMenu));
    }

    [Fact]
    public void GameOverShowsTheScoreAndContinueStartsANewGame()
    {
        Do(Start);
        // Swiping left turns the top row into 16 32 64 and adds a 2, 4 or 8 at its end. That tile
        // touches only 64 and 128, and no other neighbours are equal, so no merge is left and the
        // score stays 0.
        SetBoard(new[] { "16 32 . 64", "32 16 32 128", "16 32 16 32", "32 16 32 16" });
        Assert.Contains("/Canvas/GamePanel/OverPanel/Text: Game Over !\nScore: 0", Do(Left).Replace("\r", ""));
        Do(Continue);
        Assert.Single(Tiles());
        Assert.Equal(Const.Status.mid, Field.gameStatus);
    }

    [Fact]
    public void MusicPlaysOnAcrossScenesAndIsNotStartedAgain()
    {
        AudioManager kept = AudioManager.instance;
        Do(Start);
        Assert.NotNull(GameObject.Find("/AudioManager/Bgm"));
        Do(Exit);
        Assert.Contains("[/Canvas/MenuPanel/Buttons/Start]", Do(ToMenu));
        Assert.Equal(1, Played("play Bgm"));
        // The same AudioManager object survives the trip to the game scene and back.
        Assert.Same(kept, AudioManager.instance);
    }

    /// <summary>
    /// A tie between axes, as in -80 by -80, resolves to the vertical direction, and a positive y
    /// means up.
    /// </summary>
    [Theory]
    [InlineData(59, -59, Const.SlidDrect.invalid)]
    [InlineData(60, 0, Const.SlidDrect.right)]
    [InlineData(-100, 30, Const.SlidDrect.left)]
    [InlineData(30, 100, Const.SlidDrect.up)]
    [InlineData(-80, -80, Const.SlidDrect.down)]
    public void SwipeDirectionFollowsTheLongerAxisPastSixtyPixels(float dx, float dy, Const.SlidDrect direct)
    {
        Do(Start);
        Field field = GameObject.Find("/Canvas/GamePanel/Field").GetComponent<Field>();
        Input.mousePosition = new Vector3(500, 500, 0);
        // The pointer-down position is the swipe's start; GetDirect compares the current mouse
        // position with it.
        field.OnPointerDown();
        Input.mousePosition = new Vector3(500 + dx, 500 + dy, 0);
        Assert.Equal(direct, field.GetDirect());
    }

    // Rows as seen swiping left: equal tiles merge once a move, a tile stopped by a different one
    // lands just behind it. The other directions turn the same board.
    [Theory]
    [InlineData("swipe -100 0", 0)]
    [InlineData("swipe 100 0", 1)]
    [InlineData("swipe 0 100", 2)]
    [InlineData("swipe 0 -100", 3)]
    public void MovesAndMergesInEveryDirection(string swipe, int turn)
    {
        // Scoring adds the value of the merging tiles, one tile's worth per merge: the two merges
        // of 2s add 2 each and the 4s add 4, for a total of 8.
        string[] from = { "2 2 2 2", "4 4 8 .", "2 . 4 2", ". . . 8" };
        string[] to = { "4 4 . .", "8 8 . .", "2 4 2 .", "8 . . ." };
        Do(Start);
        SetBoard(Turn(from, turn));
        Do(swipe);
        string[] expected = Turn(to, turn), board = Board();
        int added = 0;
        // Every expected tile must match, and every mismatch must fall on an expected empty cell.
        // Exactly one such cell holds the newly added tile.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                string want = expected[i].Split(' ')[j], got = board[i].Split(' ')[j];
                added += want == got ? 0 : 1;
                Assert.True(want == got || want == ".", board[i]);
            }
        }
        Assert.Equal(1, added);
        Assert.Equal(8, GamePanel.score);
    }

    /// <summary>
    /// Turn 0 keeps the board; turn 1 mirrors each row, so ". 8 4 4" is the right-swipe form of "4
    /// 4 8 .". Turn 2 makes each row a column read downward, for up; turn 3 reads it upward, for
    /// down.
    /// </summary>
    static string[] Turn(string[] rows, int turn)
    {
        string[] turned = new string[4];
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                int r = turn < 2 ? i : j, c = turn == 0 ? j : turn == 1 ? 3 - j : turn == 2 ? i : 3 - i;
                turned[i] += (j > 0 ? " " : "") + rows[r].Split(' ')[c];
            }
        }
        return turned;
    }

    [Fact]
    public void MoveThatChangesNothingAddsNoTileAndKeepsUndo()
    {
        string[] board = { "2 4 . .", "4 2 . .", ". . . .", ". . . ." };
        Do(Start);
        SetBoard(board);
        string screen = Do(Left);
        Assert.Equal(board, Board());
        // The move changed nothing, so the undo copy still holds the board that SetBoard wrote.
        Assert.Equal("2 4 . .", string.Join(" ", Field.oldNum[0]).Replace("0", "."));
        Assert.Contains("[/Canvas/GamePanel/Buttons/Back] (blocked)", screen);
    }

    [Fact]
    public void FullBoardIsOverOnlyWhenNoMergeIsLeft()
    {
        Do(Start);
        // The board is full, but the adjacent 8s can still merge, so the game stays in progress;
        // the status is checked when the board is rebuilt, with no move needed.
        SetBoard(new[] { "2 4 2 4", "4 2 4 2", "2 4 2 4", "4 2 8 8" });
        Assert.Equal(Const.Status.mid, Field.gameStatus);
        Assert.DoesNotContain("Game Over", Program.Screen());
        SetBoard(new[] { "2 4 2 4", "4 2 4 2", "2 4 2 4", "4 2 8 2" });
        Assert.Equal(Const.Status.over, Field.gameStatus);
        Assert.Contains("Game Over", Program.Screen());
    }
}
