// The host's part, that Unity would do: builds each scene's objects in code, sends the player's taps
// to the scripts' handlers, and prints what the screen shows.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    // The prefabs in the order of the stage files' cell numbers, 1 to 8.
    static readonly string[] Cells = { "ReflectX", "ReflectY", "NoReflect", "Target", "BallEyeBack", "BallEyeRight", "BallEyeFront", "BallEyeLeft" };
    /// <summary>
    /// Inactive, kept root that holds every prefab as a child. Because it is inactive, no prefab
    /// runs its scripts or turns up in tag or name searches. Prefab looks the prefabs up here by
    /// name.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// Console driver: prints the first screen, then treats each input line as a tap and prints the
    /// screen or error that results, until input ends.
    /// </summary>
    static void Main()
    {
        Start();
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.Write(Tap(line));
    }

    /// <summary>
    /// Resets the engine, builds the prefabs, registers the scene builders and loads Title. It can
    /// be called again to start over, because Reset also destroys the kept prefab root.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(prefabs);
        // The bullet prefab is tagged so Screen can count live bullets, and each BallEye gets it
        // as the template it shoots.
        GameObject bullet = Child(prefabs, "Bullet");
        bullet.tag = "Bullet";
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<Collider2D>().size = new Vector2(0.2f, 0.2f);
        foreach (string cell in Cells)
        {
            GameObject obj = Child(prefabs, cell);
            if (cell.StartsWith("BallEye"))
            {
                BallEye eye = obj.AddComponent<BallEye>();
                eye.Bullet = bullet;
                eye.speed = 4;
                eye.shotFrequency = 60;
            }
            else
            {
                // Non-eye cells are tagged with their own name, so Screen and PuzzleManager.Clear
                // can find the Target clones by tag.
                obj.tag = cell;
                obj.AddComponent<Collider2D>();
            }
        }
        // ExplosionB is built first because ExplosionA holds a reference to it. Each explosion
        // animates for half a second and names its end event.
        GameObject explosionB = Animated(Child(prefabs, "ExplosionB"), 0.5f, "OnExplosionEndB");
        explosionB.AddComponent<ExplosionB>();
        GameObject explosionA = Animated(Child(prefabs, "ExplosionA"), 0.5f, "OnExplosionEndA");
        explosionA.AddComponent<ExplosionA>().ExpB = explosionB;
        // LoadScene runs these builders by name, after destroying every root object that is not
        // kept.
        Engine.Scenes["Title"] = Title;
        Engine.Scenes["HowToPlay"] = HowToPlay;
        Engine.Scenes["Puzzle"] = Puzzle;
        Engine.Scenes["Story"] = Story;
        // LoadScene only marks the scene: it is built at the end of the next frame, and its
        // scripts wake and start on the frame after. Three seconds (180 frames) give the new scene
        // time to run before the first screen is printed.
        SceneManager.LoadScene("Title");
        Engine.Run(3);
    }

    // A line is a tap: a public handler's name and its number, if it takes one; or "wait N".
    public static string Tap(string line)
    {
        // For "SelectStage 3" the words are SelectStage and 3; a blank line prints nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return null;
        // Only "wait" followed by one number runs time. Any other wait line goes on to be looked
        // up as a handler name.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
            Engine.Run(seconds);
        else
        {
            MethodInfo handler = null;
            // The lambda records each method it tests, so when FirstOrDefault stops at the first
            // active script that declares a public void instance method of that name, handler
            // holds that method. Methods a script only inherits are not matched.
            MonoBehaviour script = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(s =>
                (handler = s.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) != null && handler.ReturnType == typeof(void));
            // Each argument must parse as an int. Anything else becomes -1 and makes the tap fail,
            // so a literal -1 is refused too.
            int[] numbers = words.Skip(1).Select(w => int.TryParse(w, out int n) ? n : -1).ToArray();
            // Fails when no script has the handler or when the count of numbers differs from its
            // parameter count; for example, a one-parameter handler tapped with no number is
            // refused.
            if (script == null || handler.GetParameters().Length != numbers.Length || numbers.Contains(-1))
                return "no tap \"" + line + "\" in the " + SceneManager.GetActiveScene().name + " scene\n";
            handler.Invoke(script, numbers.Cast<object>().ToArray());
        }
        // Every tap, waits included, is followed by three seconds of frames, so scene loads and
        // the coroutines the tap starts can run before the screen is printed.
        Engine.Run(3);
        return Screen();
    }

    /// <summary>
    /// Renders the active scene as text: its name, the active canvas tree with enabled texts, the
    /// bullet count when it is nonzero, and on Puzzle whether any Target is left.
    /// </summary>
    public static string Screen()
    {
        string scene = SceneManager.GetActiveScene().name;
        StringBuilder screen = new StringBuilder("[" + scene + "]\n");
        // Prefab and sample objects are inactive, so Find returns the canvas built by the current
        // scene.
        Print(GameObject.Find("Canvas").transform, "  ", screen);
        int bullets = GameObject.FindGameObjectsWithTag("Bullet").Length;
        if (bullets > 0)
            screen.AppendLine("  bullets in flight: " + bullets);
        // Shows "broken" once no active object tagged Target remains, as after PuzzleManager.Clear
        // destroys them.
        if (scene == "Puzzle")
            screen.AppendLine("  target: " + (GameObject.FindGameObjectsWithTag("Target").Length > 0 ? "standing" : "broken"));
        return screen.ToString();
    }

    /// <summary>
    /// Depth-first, in child order, adding two spaces of indent per level. An inactive object is
    /// skipped with all its children, so hidden pads do not appear.
    /// </summary>
    static void Print(Transform parent, string indent, StringBuilder screen)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject obj = parent.GetChild(i).gameObject;
            if (!obj.activeSelf)
                continue;
            Text text = obj.GetComponent<Text>();
            // Line breaks in a text print as " / ", which keeps each object on one line.
            screen.AppendLine(indent + obj.name + (text != null && text.enabled ? ": " + text.text.Replace("\n", " / ") : ""));
            Print(obj.transform, indent + "  ", screen);
        }
    }

    /// <summary>
    /// Searches only the direct children of the prefab root.
    /// </summary>
    static GameObject Prefab(string name)
    {
        return prefabs.transform.Find(name).gameObject;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent.transform);
        return obj;
    }

    // A pad of the canvas, hidden until a script slides it in, with its children.
    static GameObject Pad(GameObject canvas, string name, params string[] children)
    {
        GameObject pad = Child(canvas, name);
        pad.SetActive(false);
        foreach (string child in children)
            Child(pad, child);
        return pad;
    }

    /// <summary>
    /// Attaches an Animator with a length in seconds and the name of its end event, and returns the
    /// same object so calls can chain.
    /// </summary>
    static GameObject Animated(GameObject obj, float length, string endEvent)
    {
        Animator animator = obj.AddComponent<Animator>();
        animator.length = length;
        animator.endEvent = endEvent;
        return obj;
    }

    static Text Label(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Text>();
    }

    // Every scene's canvas, with the fade-in panel over it.
    static GameObject Canvas()
    {
        GameObject canvas = new GameObject("Canvas");
        Animated(Child(canvas, "FadeIn"), 1, "OnAnimationEnd").AddComponent<FadeIn>();
        return canvas;
    }

    /// <summary>
    /// Each stage pad gets nine images, Cleared0 to Cleared8, which StageMenu.SetClearedImage
    /// switches by index 0 to 8.
    /// </summary>
    static GameObject StagePad(GameObject canvas, string name)
    {
        GameObject pad = Pad(canvas, name);
        Label(pad, "StageText");
        pad.AddComponent<StageMenu>().ClearedImages = Enumerable.Range(0, 9).Select(i => Child(pad, "Cleared" + i)).ToArray();
        return pad;
    }

    static void Title()
    {
        GameObject canvas = Canvas();
        MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        menu.Title = Pad(canvas, "Title", "OriginalButton", "EditButton", "HowToPlayButton");
        menu.StageA = StagePad(canvas, "StageA");
        menu.StageB = StagePad(canvas, "StageB");
        menu.Vacant = Pad(canvas, "Vacant");
        menu.Camera = new GameObject("Main Camera");
        menu.LifeDeclimentAnimation = Animated(new GameObject("LifeDeclimentAnimation"), 0.5f, null);
        // Stage files are read from the Stages folder beside the program and sorted by path, which
        // fixes their order in StageAssets.
        string stages = Path.Combine(AppContext.BaseDirectory, "Stages");
        new GameObject("ParameterHolder").AddComponent<ParameterHolder>().StageAssets =
            Directory.GetFiles(stages).OrderBy(f => f).Select(f => new TextAsset(File.ReadAllText(f))).ToArray();
        // A new SoundManager is built each time Title loads. Once one is kept, the newer one's
        // Awake destroys it, so the first one's clips stay in use.
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.BGMSource = sound.gameObject.AddComponent<AudioSource>();
        sound.SESource = sound.gameObject.AddComponent<AudioSource>();
        sound.BGMClips = Clips<SoundManager.BGM>();
        sound.SEClips = Clips<SoundManager.SE>();
    }

    /// <summary>
    /// Builds one named clip per enum name in value order, which for BGM and SE is declaration
    /// order, so SoundManager's (int) cast picks the matching clip.
    /// </summary>
    static AudioClip[] Clips<T>() where T : struct, Enum
    {
        return Enum.GetNames<T>().Select(n => new AudioClip { name = n }).ToArray();
    }

    static void HowToPlay()
    {
        GameObject canvas = Canvas();
        HowToPlayManager manager = new GameObject("HowToPlayManager").AddComponent<HowToPlayManager>();
        // Five slides, Page1 to Page5; all are hidden except the first.
        manager.Slides = Enumerable.Range(1, 5).Select(i => Pad(canvas, "Page" + i)).ToArray();
        manager.Slides[0].SetActive(true);
        manager.SampleStage = new[]
        {
            Sample(("BallEyeRight", -2, -1), ("ReflectY", 0, 1), ("NoReflect", 2, -1)),
            Sample(("BallEyeFront", 0, 1), ("ReflectX", 2, -1), ("NoReflect", 0, -3))
        };
        manager.FadeOut = Animated(Pad(canvas, "FadeOut"), 2, null);
    }

    /// <summary>
    /// Clones each named prefab at its position under one inactive root; the clones keep the
    /// "(Clone)" suffix.
    /// </summary>
    static GameObject Sample(params (string prefab, float x, float y)[] cells)
    {
        GameObject sample = new GameObject("SampleStage");
        sample.SetActive(false);
        foreach ((string prefab, float x, float y) in cells)
            UnityEngine.Object.Instantiate(Prefab(prefab), new Vector3(x, y, 0), new Quaternion()).transform.SetParent(sample.transform);
        return sample;
    }

    /// <summary>
    /// Wires the UI pads and the puzzle manager. PuzzleManager.Start lays out the stage on the
    /// frame after the load.
    /// </summary>
    static void Puzzle()
    {
        GameObject canvas = Canvas();
        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        ui.StageText = Label(canvas, "StageText").gameObject;
        ui.Buttons = Pad(canvas, "Buttons", "MenuButton");
        ui.PauseMenu = Pad(canvas, "PauseMenu", "ContinueButton", "ResetButton", "BackToMenuButton");
        ui.ClearMenu = Pad(canvas, "ClearMenu", "NextStageButton", "ResetButton", "BackToMenuButton");
        ui.StageClear = Pad(canvas, "StageClear", "OKButton");
        foreach (string text in new[] { "All", "And", "Edit" })
            Label(ui.StageClear, text);
        ui.FadeOut = Animated(Pad(canvas, "FadeOut"), 2, null);
        ui.Camera = new GameObject("Main Camera");
        ui.LifeDecrimentAnime = Animated(new GameObject("LifeDecrimentAnime"), 0.5f, null).GetComponent<Animator>();
        PuzzleManager puzzle = new GameObject("PuzzleManager").AddComponent<PuzzleManager>();
        // Same order as Cells, so a stage cell value n picks Prefabs[n - 1].
        puzzle.Prefabs = Cells.Select(Prefab).ToArray();
        puzzle.ExplosionA = Prefab("ExplosionA");
        puzzle.UI = ui;
    }

    static void Story()
    {
        // The story scene holds only a canvas with a NextButton; tapping NextButtonOnTap drives
        // StoryManager.
        Child(Canvas(), "NextButton");
        new GameObject("StoryManager").AddComponent<StoryManager>();
    }
}
