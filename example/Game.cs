// The host's part of the game, done here in place of the Unity engine: it builds what the two scenes hold,
// feeds typed input to the engine's stand-in and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Boots the title scene and prints its screen, then runs each typed line's frames and prints
    /// the screen after them, until input ends.
    /// </summary>
    public static void Main()
    {
        Boot(0);
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Type(line));
    }

    /// <summary>Loads a scene, in build order: 0 the title, 1 the game.</summary>
    public static void Boot(int scene)
    {
        // Invariant culture keeps decimal points as dots, both in float.Parse of axis values and
        // in the camera position, which Vector3 prints with two decimals.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Indexes match the build order that LoadScene takes: 0 runs Title, 1 runs Level.
        SceneManager.builders = new Action[] { Title, Level };
        SceneManager.LoadScene(scene);
        // LoadScene only records the index. The end of this frame removes the current objects and
        // runs the builder, so the new objects have had no Start yet when Main first prints the
        // screen.
        Engine.Frame();
    }

    /// <summary>A line holds buttons and keys by name and axes as Name=value for its frames (xN, default 1).</summary>
    public static string Type(string line)
    {
        // Held names and axes last only for this line's frames. A press is a name held now but not
        // in the frame before. So typing Jump x3 and then Jump on the next line gives one press,
        // not two, unless a line without Jump comes between.
        Input.held.Clear();
        Input.axes.Clear();
        int frames = 1;
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // Example: Jump Horizontal=-1 x30 holds Jump, sets the Horizontal axis to -1 and runs
            // 30 frames. A word with two or more equals signs is taken as a held name.
            string[] axis = word.Split('=');
            if (axis.Length == 2) Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            else if (Regex.IsMatch(word, @"^x\d+$")) frames = int.Parse(word.Substring(1));
            else Input.held.Add(word);
        }
        // Each frame adds timeScale/60 seconds, so x60 is one second of game time at timeScale 1.
        for (int i = 0; i < frames; i++)
            Engine.Frame();
        return Screen();
    }

    public static string Screen()
    {
        GameObject maki = GameObject.Find("MAKI");
        if (maki == null) return "TITLE: press Start";
        MAKI m = maki.GetComponent<MAKI>();
        Transform cam = GameObject.Find("Main Camera").transform;
        // Strips rich-text colour tags, so <Color=red>3</Color> shows as 3. The match is
        // case-sensitive, so lowercase color tags stay.
        string Shown(Text t) => Regex.Replace(t.text ?? "", "</?Color[^>]*>", "");
        return $"GAME | {Shown(m.HUD)} | {Shown(GameObject.Find("DADOS").GetComponent<Text>())} | {Shown(m.GAMETIME)}"
            + $" | loading {(m.SCREEN.activeSelf ? "up" : "down")} | paused {(m.PAUSED.activeSelf ? "yes" : "no")}"
            + $" | camera {cam.position} facing {Math.Round(cam.eulerAngles.y) % 360}°";
    }

    public static void Title() => new GameObject { name = "TITLE" }.AddComponent<TITLE>();

    /// <summary>
    /// Objects made with new join the running scene at once. Those passed through Prefab are
    /// removed from it, so they neither update nor collide and serve only as templates for
    /// Instantiate.
    /// </summary>
    public static void Level()
    {
        new GameObject { name = "Main Camera" }.AddComponent<Animator>();
        new GameObject { name = "DADOS" }.AddComponent<Text>().text = "Information will appear here";

        GameObject maki = new GameObject { name = "MAKI" };
        maki.AddComponent<AudioSource>();
        MAKI m = maki.AddComponent<MAKI>();
        // Resources.Load gives null for a missing png, which leaves a null entry in LEVEL.
        m.LEVEL = new[] { "Levels/floor0", "Levels/floor1" }.Select(p => (Texture2D)Resources.Load(p, typeof(Texture2D))).ToArray();
        m.WALL_TEXTURE = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
        m.GROUND_TEXTURE = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
        m.MAT = new Material();
        m.MAT2 = new Material();
        m.MAT3 = new Material();
        m.SONS = new[] { new AudioClip(.4f), new AudioClip(.5f) };
        m.HAND = new GameObject { name = "HAND" }.AddComponent<Animator>();
        m.HUD = new GameObject { name = "HUD" }.AddComponent<Text>();
        m.GAMETIME = new GameObject { name = "GAMETIME" }.AddComponent<Text>();
        m.HIT = new GameObject { name = "HIT" }.AddComponent<Image>();
        m.SCREEN = new GameObject { name = "SCREEN" };
        m.PAUSED = new GameObject { name = "PAUSED" };
        m.PAUSED.SetActive(false);
        m.SPEEDLINE = new GameObject { name = "SPEEDLINE" };

        GameObject item = Prefab("ITEM", "Untagged");
        item.AddComponent<SpriteRenderer>().sprite = new Sprite();
        item.AddComponent<LOOK>();

        GameObject cracked = Prefab("CRACKED", "WALL_CRACKED");
        cracked.AddComponent<Renderer>();
        cracked.AddComponent<BoxCollider>();

        GameObject key = Prefab("KEY", "KEY");
        key.transform.localScale = new Vector3(.5f, .5f, .5f);
        key.AddComponent<KEYS>().SPRITES = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        key.AddComponent<SpriteRenderer>();
        // Trigger overlaps are reported only when one of the pair has a Rigidbody; the key has
        // none, so it meets only bodies such as the magic.
        key.AddComponent<BoxCollider>().isTrigger = true;

        GameObject door = Prefab("DOOR", "DOOR");
        door.AddComponent<Renderer>();
        door.AddComponent<DOOR>();

        GameObject statue = Prefab("STATUE", "Untagged");
        statue.transform.localScale = new Vector3(.3f, .3f, 1);
        statue.AddComponent<Renderer>();
        statue.AddComponent<BoxCollider>();
        m.OBJ = new[] { item, cracked, key, door, statue };

        // The capsule brings a Renderer and a 1×2×1 CapsuleCollider; at scale .5 its box is
        // 0.5×1×0.5.
        GameObject enemy = Engine.Prefab(GameObject.CreatePrimitive(PrimitiveType.Capsule));
        enemy.name = enemy.tag = "ENEMY";
        enemy.transform.localScale = new Vector3(.5f, .5f, .5f);
        ENEMY e = enemy.AddComponent<ENEMY>();
        e.FX = Prefab("DEATH_FX", "Untagged");
        e.INTRO_CLIPS = new[] { new AudioClip(1) };
        e.DEAD_CLIPS = new[] { new AudioClip(1) };
        Animator animator = enemy.AddComponent<Animator>();
        // SetTrigger or Play with INTRO sends the INTROS and then the ATV message to the enemy's
        // behaviours; m0_dead sends DEAD.
        animator.events["INTRO"] = new[] { "INTROS", "ATV" };
        animator.events["m0_dead"] = new[] { "DEAD" };
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<NavMeshAgent>();
        m.ENEMYS = new[] { enemy };

        GameObject magic = Prefab("MAGIC", "Untagged");
        magic.transform.localScale = new Vector3(.2f, .2f, .2f);
        // Each frame moves the body by velocity times deltaTime; its trigger box is 0.2 on each
        // side (size 1 at scale .2).
        m.MAGIC = magic.AddComponent<Rigidbody>();
        magic.AddComponent<BoxCollider>().isTrigger = true;
        magic.AddComponent<MAGICS>().COLIDE = new[] { Prefab("HIT_FX", "Untagged"), Prefab("CRACK_FX", "Untagged") };
    }

    static GameObject Prefab(string name, string tag) => Engine.Prefab(new GameObject { name = name, tag = tag });
}
