// The two scenes that the scripts expect, built with only what they look up. Art and sound are
// blank placeholders with a name.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // Scene 0: the menu, the options and the music.
    public static void Menu()
    {
        // The scripts made here are woken only after this whole builder returns, so Awake on any
        // of them sees the finished scene, whatever order the objects are made in.
        GameObject audio = new GameObject("AudioManager");
        Child(audio, "Bgm").AddComponent<AudioSource>().clip = new AudioClip { name = "music" };
        Child(audio, "SoundEffect").AddComponent<AudioSource>().clip = new AudioClip { name = "effect" };
        audio.AddComponent<AudioManager>();

        GameObject canvas = Canvas();
        GameObject menu = Child(canvas, "MenuPanel");
        menu.AddComponent<MenuPanel>();
        GameObject buttons = Child(menu, "Buttons");
        // These buttons carry empty onClick events, so a click does something only after a script
        // adds a listener.
        foreach (string name in new[] { "Start", "Option", "Exit" })
        {
            Child(buttons, name).AddComponent<Button>();
        }

        GameObject options = Child(canvas, "OptionPanel");
        OptionPanel panel = options.AddComponent<OptionPanel>();
        panel.bgmOnIcon = new Sprite { name = "bgm on" };
        panel.bgmOffIcon = new Sprite { name = "bgm off" };
        panel.soundOnIcon = new Sprite { name = "sound on" };
        panel.soundOffIcon = new Sprite { name = "sound off" };
        Const.HideUI(options.AddComponent<CanvasGroup>());
        Child(options, "Back").AddComponent<Button>();
        // The dropdown value is an index into these texts: set /Canvas/OptionPanel/Model 2 picks
        // 6x6.
        Child(options, "Model").AddComponent<Dropdown>().options.AddRange(new[] { "4x4", "5x5", "6x6" });
        Volume(options, "Bgm", panel.bgmOnIcon);
        Volume(options, "Sound", panel.soundOnIcon);
    }

    // Scene 1: the game.
    public static void Game()
    {
        GameObject panel = Child(Canvas(), "GamePanel");
        panel.AddComponent<GamePanel>();
        // Each score text sits in an inner object also named Score, so its path is
        // /Canvas/GamePanel/Score/Score or /Canvas/GamePanel/BestRecord/Score.
        Child(Child(panel, "Score"), "Score").AddComponent<Text>().text = "0";
        Child(Child(panel, "BestRecord"), "Score").AddComponent<Text>().text = "0";

        GameObject field = Child(panel, "Field");
        // The grid makes Engine.Frame lay out this object's children each frame and Program print
        // them as a board; the host's swipe targets this object by its path.
        field.AddComponent<GridLayoutGroup>();
        field.AddComponent<CanvasGroup>();
        Field f = field.AddComponent<Field>();
        // Both prefabs come from Engine.Asset, outside the scene, so the Number script on the
        // prefab wakes only in its instantiated copies.
        f.prefabsGrid = Engine.Asset("Grid");
        f.prefabsNum = Engine.Asset("Number");
        f.prefabsNum.AddComponent<Image>();
        f.prefabsNum.AddComponent<Number>();
        Child(f.prefabsNum, "Text").AddComponent<Text>();

        GameObject buttons = Child(panel, "Buttons");
        buttons.AddComponent<CanvasGroup>();
        buttons.AddComponent<Buttons>();
        buttons.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 200);
        Child(buttons, "Exit").AddComponent<Button>();
        Child(buttons, "Restart").AddComponent<Button>();
        GameObject back = Child(buttons, "Back");
        back.AddComponent<Button>();
        // Back has its own CanvasGroup, which Engine.Reaches checks for Back alone, beside the one
        // on Buttons that covers all three buttons.
        back.AddComponent<CanvasGroup>();

        GameObject over = Child(panel, "OverPanel");
        over.AddComponent<OverPanel>();
        Const.HideUI(over.AddComponent<CanvasGroup>());
        Child(over, "Text").AddComponent<Text>();
        Child(over, "Continue").AddComponent<Button>();
        Child(over, "Back to Menu").AddComponent<Button>();
    }

    static GameObject Canvas()
    {
        GameObject canvas = new GameObject("Canvas");
        // The canvas matches the screen size that the host's swipe assumes, with its middle at
        // (540, 960).
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        return canvas;
    }

    // A slider from 0 to 100 at 100, as the sources start at volume 1, with its on icon.
    static void Volume(GameObject options, string name, Sprite on)
    {
        GameObject volume = Child(options, name);
        Slider slider = volume.AddComponent<Slider>();
        slider.maxValue = 100;
        // Going from 0 to 100 here fires onValueChanged, but no listener exists yet while the
        // scene is being built.
        slider.value = 100;
        Child(volume, "Icon").AddComponent<Image>().sprite = on;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // The new object starts as a root; SetParent keeps its world position, which is zero, so
        // its local position stays zero.
        child.transform.SetParent(parent.transform);
        return child;
    }
}
