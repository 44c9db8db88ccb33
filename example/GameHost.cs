// The host's part that Unity plays for the game: lays out the GameStart and GamePlay scenes, registers
// blank placeholder assets, runs the frame loop of the Unity stand-in and delivers a user's input, one
// command a line from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHost
{
    /// <summary>
    /// Static so that the scene-loaded and quitting handlers, which are registered only once, can
    /// still reach it. The constructor repoints it, so their messages go to the newest host's
    /// writer.
    /// </summary>
    private static TextWriter output = Console.Out;
    /// <summary>
    /// The quitting handler reads this field instead of capturing a host, so Application.Quit ends
    /// whichever host was built last.
    /// </summary>
    private static GameHost current;
    private static Sprite background;

    public bool Quit { get; private set; }

    public static void Main(string[] args)
    {
        // A first argument names the folder that holds PlayerPrefs.txt. Without one, the folder is
        // PersistentData beside the program.
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "PersistentData");
        GameHost host = new GameHost(dataPath, Console.Out);
        string line;
        // Stops at the end of input, where ReadLine gives null, or once the game has called
        // Application.Quit.
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }
    }

    // Starts the game in the title scene with its saved prefs under dataPath.
    public GameHost(string dataPath, TextWriter writer)
    {
        output = writer;
        // These set a 1080 by 1920 portrait screen, so Camera.aspect comes out as 1080 / 1920 =
        // 0.5625.
        Screen.width = 1080;
        Screen.height = 1920;
        Application.persistentDataPath = dataPath;
        // Cleared so that no touch from an earlier host stays held.
        Input.touches = new Touch[0];
        // Resources, the scene layouts and both events are static and outlive a host, so only the
        // first host sets them up. Registering the handlers again would print each scene and quit
        // message twice.
        if (current == null)
        {
            RegisterAssets();
            SceneManager.Register("GameStart", LayOutGameStart);
            SceneManager.Register("GamePlay", LayOutGamePlay);
            SceneManager.sceneLoaded += name => output.WriteLine("scene " + name + " loaded");
            Application.quitting += () => { current.Quit = true; output.WriteLine("application quit"); };
        }
        current = this;
        // LoadScene only queues the name. The frame after it lays out GameStart, fires sceneLoaded
        // and runs Start and Update on the scene's scripts, so the title scene is live when the
        // constructor returns.
        SceneManager.LoadScene("GameStart");
        Engine.Frame(1f / 60);
    }

    public void Run(string line)
    {
        // Runs of spaces collapse, and a blank line does nothing.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            Execute(words);
        }
        catch (Exception e)
        {
            // Any failure, such as a bad number, an unknown command or a missing object, is
            // printed and the loop goes on. Methods reached through SendMessage run by reflection,
            // which wraps their exceptions, so the inner message is shown.
            output.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    private void Execute(string[] words)
    {
        // The object's name is the rest of the line, but for the value or method that ends slide and event.
        string name = string.Join(" ", words.Skip(1).Take(words[0] == "slide" || words[0] == "event" ? words.Length - 2 : words.Length));
        // For "slide BGMVolume 0.5", Take(1) leaves "BGMVolume". For "click Main Camera", Take(3)
        // stops at the two words left and gives "Main Camera".
        switch (words[0])
        {
            case "frames":
                // Each frame moves Time.time on by 1/60 s, so "frames 120" runs two seconds unless
                // the game quits first.
                for (int i = int.Parse(words[1]); i > 0 && !Quit; i--) Engine.Frame(1f / 60);
                break;
            case "touch":
                // Coordinates come in x y pairs and replace every held touch until the next touch
                // command. "touch 100 200 300" makes (3 - 1) / 2 = 1 touch at (100, 200) and drops
                // the odd value; "touch" alone lifts all fingers.
                Input.touches = Enumerable.Range(0, (words.Length - 1) / 2)
                    .Select(i => new Touch { position = new Vector2(Number(words[1 + 2 * i]), Number(words[2 + 2 * i])) }).ToArray();
                break;
            case "click":
                // Every click handler on the object gets the event, so a Button and an
                // EventTriggerListener there both react. An object with no handler ignores the
                // click.
                foreach (IPointerClickHandler handler in Find(name).GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData());
                break;
            case "down":
                foreach (IPointerDownHandler handler in Find(name).GetComponents<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
                break;
            case "slide":
                // The Slider setter fires onValueChanged only when the new value differs from the
                // current one.
                Find(name).GetComponent<Slider>().value = Number(words.Last());
                break;
            case "trigger":
                // No collider is passed, so the receiving method gets null as its argument.
                // SendMessage throws if no script on the object has that method.
                Find(name).SendMessage("OnTriggerEnter2D", null);
                break;
            case "event":
                Find(name).SendMessage(words.Last(), null);
                break;
            case "background":
                // GameManager exists only in GamePlay, so in the title scene this fails with "no
                // active object".
                Find("GameManager").SendMessage("OnApplicationPause", true);
                break;
            case "show":
                output.WriteLine(Show(Find(name)));
                break;
            case "prefs":
                // Reads the file directly, so this shows what PlayerPrefs has actually written to
                // disk, one key=value per line.
                string prefs = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                output.WriteLine("prefs: " + (File.Exists(prefs) ? string.Join(", ", File.ReadAllLines(prefs)) : "none"));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static GameObject Find(string name)
    {
        // Only active objects are searched, depth first from the roots, and the first object with
        // a repeated name wins. A child of an inactive parent, such as NowScore while GameOver is
        // off, is not found.
        GameObject go = GameObject.Find(name);
        if (go == null) throw new ArgumentException("no active object " + name);
        return go;
    }

    private static float Number(string text)
    {
        // Uses the invariant culture, so "0.5" parses the same under any system locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static string Show(GameObject go)
    {
        // Keeps only components whose ToString differs from their type name, that is, those that
        // override it. The transform is held apart from the component list and is not shown.
        string parts = string.Join(", ", go.GetComponents<Component>().Where(c => c.ToString() != c.GetType().ToString()).Select(c => c.ToString()));
        // Active children, by the sprite of their image (the digits of a score) or else by name.
        string children = string.Join(" ", Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject)
            .Where(c => c.activeSelf).Select(c => c.GetComponent<Image>() == null ? c.name : c.GetComponent<Image>().sprite == null ? "none" : c.GetComponent<Image>().sprite.name));
        // The position is the world one: the sum of the local positions up through the parents.
        return go.name + ": " + (go.activeSelf ? "active" : "inactive") + ", position " + go.transform.position + ", scale " + go.transform.localScale
            + (parts.Length > 0 ? ", " + parts : "") + (children.Length > 0 ? ", shows " + children : "");
    }

    private static void RegisterAssets()
    {
        foreach (string clip in new[] { "tick", "defeated", "broken", "bgm" })
        {
            Resources.Register("Sound/" + clip, new AudioClip(clip));
        }
        foreach (string voiceover in new[] { "Nice", "Great", "Amazing" })
        {
            Resources.Register("Sound/voice/" + voiceover, new AudioClip(voiceover));
            Resources.Register("Voiceover/" + voiceover, new Sprite(voiceover, 3, 1));
        }
        Resources.Register("Numbers/unused", new Sprite("unused", 1, 1));
        Resources.Register("Numbers/blank", new Sprite("blank", 1, 1));
        // The digit sprites are named "0" to "9", so show lists a score display's digits as the
        // numbers themselves.
        for (int digit = 0; digit < 10; digit++)
        {
            Resources.Register("Numbers/" + digit, new Sprite(digit.ToString(), 1, 1));
        }
        foreach (string name in new[] { GameResources.BACKGROUND, GameResources.TRANSITION, GameResources.FOURTABLEONE, GameResources.FOURTABLETWO,
            GameResources.SIXTABLEONE, GameResources.SIXTABLETWO, GameResources.PAUSEMENU })
        {
            GameObject changeObject = new GameObject(name, typeof(SpriteRenderer));
            // Background and transition get 10.8 by 19.2 world units, the same 9:16 shape as the
            // 1080 by 1920 screen. The tables get 2 by 1.
            bool screenSized = name == GameResources.BACKGROUND || name == GameResources.TRANSITION;
            changeObject.GetComponent<SpriteRenderer>().sprite = new Sprite(name, screenSized ? 10.8f : 2, screenSized ? 19.2f : 1);
            // Register takes the object out of the scene roots, so Find never sees it and scene
            // loads do not destroy it.
            Resources.Register("ChangeObject/" + name, changeObject);
        }
        // Read back after registration, so the obstacles and the GamePlay backgrounds share the
        // very sprite objects the assets hold.
        background = ((GameObject)Resources.Load("ChangeObject/" + GameResources.BACKGROUND)).GetComponent<SpriteRenderer>().sprite;
        Sprite four = ((GameObject)Resources.Load("ChangeObject/" + GameResources.FOURTABLEONE)).GetComponent<SpriteRenderer>().sprite;
        Sprite six = ((GameObject)Resources.Load("ChangeObject/" + GameResources.SIXTABLEONE)).GetComponent<SpriteRenderer>().sprite;
        // Obstacle_1 to Obstacle_4, in order: six and four tables, four and four, four and four,
        // and six and six.
        Sprite[][] tables = { new[] { six, four }, new[] { four, four }, new[] { four, four }, new[] { six, six } };
        for (int i = 0; i < tables.Length; i++)
        {
            GameObject obstacle = new GameObject("Obstacle_" + (i + 1));
            foreach (Sprite table in tables[i])
            {
                // Each table child is named after its sprite and carries a Collider2D. The
                // obstacle parent has no components of its own.
                GameObject child = Make(table.name, obstacle, typeof(SpriteRenderer), typeof(Collider2D));
                child.GetComponent<SpriteRenderer>().sprite = table;
            }
            Resources.Register("Prefab/Obstacle/" + obstacle.name, obstacle);
        }
    }

    private static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // An object without a parent stays a scene root. Giving it one moves it from the roots
        // into the parent's children.
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    // An image with three digit images under it, as the score displays are laid out.
    private static GameObject MakeDigits(string name, GameObject parent, params Type[] components)
    {
        GameObject digits = Make(name, parent, components);
        for (int i = 0; i < 3; i++)
        {
            // Local x = 38 * (i - 1) places the three digits at -38, 0 and 38. Their images start
            // with no sprite.
            Make("Digit" + i, digits, typeof(RectTransform), typeof(Image)).transform.localPosition = new Vector3(38 * (i - 1), 0, 0);
        }
        return digits;
    }

    private static void LayOutGameStart()
    {
        Make("GameStartManager", null, typeof(GameStartManager));
        Make("OptionsManager", null, typeof(Animator));
        Make("BGMVolume", null, typeof(Slider));
        Make("SoundEffects", null, typeof(Slider));
        Make("SoundEffectsSwitch", null, typeof(Button));
        MakeDigits("HistoryScore", null, typeof(RectTransform), typeof(Image));
        foreach (string name in new[] { "GameStart", "Options", "Quit", "Close" }) Make(name, null);
    }

    private static void LayOutGamePlay()
    {
        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(AudioSource));
        camera.GetComponent<Camera>().orthographicSize = 5;
        AudioSource music = camera.GetComponent<AudioSource>();
        music.clip = (AudioClip)Resources.Load("Sound/bgm");
        music.loop = true;
        // The looping music starts while the scene is laid out, before any script's Start runs.
        music.Play();
        Make("GameManager", null, typeof(GameManager), typeof(AudioSource), typeof(ShareSDK));
        foreach (string name in new[] { "Bg1", "Bg2", "Bg3" }) Make(name, null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = background;
        foreach (string name in new[] { "LeftFinger", "RightFinger" })
        {
            GameObject finger = Make(name, null, typeof(FingerState), typeof(Animator), typeof(Collider2D));
            finger.transform.position = new Vector3(name == "LeftFinger" ? -2.6f : 2.6f, -3, 0);
            Make("Particles", finger, typeof(ParticleSystem));
            Make("DieParticles", finger, typeof(ParticleSystem));
        }
        // Only the left finger gets an audio source, added after both fingers exist. Find works
        // here because both are active.
        GameObject.Find("LeftFinger").AddComponent<AudioSource>();
        Make("ScoreBoundary", null, typeof(ScoreBoundary), typeof(Collider2D)).transform.position = new Vector3(0, -1, 0);
        GameObject canvas = Make("Canvas", null, typeof(Canvas), typeof(AudioSource));
        MakeDigits("Score", canvas, typeof(RectTransform), typeof(Image));
        Make("Pause", canvas, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Image>().sprite = new Sprite("Pause", 1, 1);
        GameObject gameOver = Make("GameOver", canvas, typeof(Animator));
        // NowScore and HistoryScore get no components of their own, only their three digit images.
        MakeDigits("NowScore", gameOver);
        MakeDigits("HistoryScore", gameOver);
        Make("Restart", canvas, typeof(Toggle));
        Make("QuitGame", canvas, typeof(Toggle));
        Make("WeCat", canvas);
        Make("WeChatMoments", canvas);
        GameObject gamePause = Make("GamePause", canvas, typeof(Animator), typeof(AnimatorEven));
        foreach (string name in new[] { "BackGame", "QuitScene", "PauseQuitGame" }) Make(name, gamePause, typeof(Toggle));
        Make("GameVoiceover", canvas, typeof(RectTransform), typeof(Image), typeof(Animator));
        Make("GameHint", canvas);
    }
}
