// The start: does the engine host's part. It loads scene 0 and plays the scenes from typed
// commands, one a line, running one second of frames after each and printing the screen.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        Console.Write(Screen());
        string line;
        // Reading stops at end of input or once a frame has set Engine.quit; a line that no
        // command takes runs no frames, so game time does not move for it.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (!Command(line))
            {
                Console.WriteLine("nothing takes: " + line);
                continue;
            }
            Second();
            if (!Engine.quit)
            {
                Console.Write(Screen());
            }
        }
    }

    public static void Start()
    {
        // Menu is scene index 0 and Game index 1; Boot builds index 0 at once, and Second then
        // runs the first frames so the scripts' Start methods run before the first screen.
        Engine.Boot(Scenes.Menu, Scenes.Game);
        Second();
    }

    public static void Second()
    {
        // At Time.deltaTime of 1/60, 60 frames advance engine time by one second; a quit stops
        // them early.
        for (int i = 0; i < 60 && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    // click PATH, set PATH VALUE or swipe DX DY; false where nothing takes the line.
    public static bool Command(string line)
    {
        // At most two parts, so a path with spaces such as /Canvas/GamePanel/OverPanel/Back to
        // Menu stays whole.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        // In set /Canvas/OptionPanel/Bgm 40 the value 40 follows the last space and the path comes
        // before it; a rest with no space gives -1 and fails last > 0.
        int last = rest.LastIndexOf(' ');
        string[] xy = rest.Split(' ');
        switch (words[0])
        {
            case "click":
                return Engine.Click(GameObject.Find(rest));
            case "set":
                return last > 0 && float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
                    && Engine.SetValue(GameObject.Find(rest.Substring(0, last)), value);
            case "swipe":
                GameObject field = GameObject.Find("/Canvas/GamePanel/Field");
                // Pressed at the middle of the 1080 by 1920 canvas and released offset by the
                // typed amounts: swipe 200 -50 releases at (740, 910); a refused press sends no
                // release.
                Vector3 from = new Vector3(540, 960, 0);
                return xy.Length == 2 && int.TryParse(xy[0], out int dx) && int.TryParse(xy[1], out int dy)
                    && Engine.Pointer(field, EventTriggerType.PointerDown, from)
                    && Engine.Pointer(field, EventTriggerType.PointerUp, from + new Vector3(dx, dy, 0));
        }
        return false;
    }

    // What is visible, under /Canvas: texts, buttons, control values, icons and the board.
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        Show(GameObject.Find("/Canvas").transform, "", screen);
        return screen.ToString();
    }

    static void Show(Transform t, string path, StringBuilder screen)
    {
        GameObject g = t.gameObject;
        path += "/" + g.name;
        CanvasGroup cg = g.GetComponent<CanvasGroup>();
        // An alpha of zero or less hides the object and everything under it.
        if (cg != null && cg.alpha <= 0)
        {
            return;
        }
        Text text = g.GetComponent<Text>();
        Image image = g.GetComponent<Image>();
        Slider slider = g.GetComponent<Slider>();
        Dropdown dropdown = g.GetComponent<Dropdown>();
        if (text != null)
        {
            screen.AppendLine(path + ": " + text.text);
        }
        if (g.GetComponent<Button>() != null)
        {
            // (blocked) marks a button that Click would refuse, because a CanvasGroup on it or
            // above it stops raycasts or interaction.
            screen.AppendLine("[" + path + "]" + (Engine.Reaches(g, true) ? "" : " (blocked)"));
        }
        if (slider != null || dropdown != null)
        {
            screen.AppendLine(path + " = " + (slider != null ? slider.value : dropdown.value));
        }
        if (image != null && image.sprite != null)
        {
            screen.AppendLine(path + " icon: " + image.sprite.name);
        }
        if (g.GetComponent<GridLayoutGroup>() != null)
        {
            Board(t, screen);
            return;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), path, screen);
        }
    }

    static void Board(Transform field, StringBuilder screen)
    {
        // The board is taken as square: 25 cells give size 5, so a row ends after cells 4, 9, 14,
        // 19 and 24.
        int size = (int)Math.Round(Math.Sqrt(field.childCount));
        for (int i = 0; i < field.childCount; i++)
        {
            // A filled cell has a child named Number(Clone), the name Instantiate gives a copy of
            // the Number prefab; an empty cell prints a dot, and each cell is padded to six
            // characters.
            Transform tile = field.GetChild(i).Find("Number(Clone)");
            screen.Append((tile == null ? "." : tile.Find("Text").GetComponent<Text>().text).PadLeft(6));
            if (i % size == size - 1)
            {
                screen.AppendLine();
            }
        }
    }
}
