using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game on the engine stand-in, one command a line from standard input (or the default session
/// when there is none). Input commands (touch, move, release, key, click) also run one frame, as the engine would.
/// Saved progress lives in ./save, or in the folder given with --data DIR.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60f;
    static Vector2 pointer;

    /// <summary>
    /// First start, language, daily prize, buying and choosing a skin, the tutorial round (collecting
    /// the three coin columns, then shooting the three targets), then a level-1 round driven straight
    /// into the enemies until the tank dies, the game-over screen and home.
    /// </summary>
    static readonly string[] DefaultSession = {
        "frames 10", "show",
        "click LoadScene SelectLanguge false", "frames 40", "show",
        "click DailyPrize Collect", "frames 5", "show",
        "click DailyPrizePopup DeActivation",
        "click TanksSelect RightArrow", "frames 30", "click TanksSelect RightArrow", "frames 30", "show",
        "click TanksSelect PayTankSkin", "frames 5", "show",
        "click TanksSelect LeftArrow", "frames 30", "click TanksSelect PayTankSkin", "frames 120", "show",
        "frames 600", "show",
        "touch 0.5 0.2", "move 0.9 0.2", "frames 520", "show",
        "move 0.1 0.2", "frames 300", "release", "show",
        "frames 30", "touch 0.5 0.2", "move 0.6 0.2", "frames 42", "release", "frames 80",
        "touch 0.5 0.2", "frames 15", "release", "frames 30", "show",
        "touch 0.5 0.2", "move 0.9 0.2", "frames 90", "move 0.5 0.2", "frames 75", "release", "frames 30",
        "touch 0.5 0.2", "frames 15", "release", "frames 30", "show",
        "touch 0.5 0.2", "move 0.1 0.2", "frames 90", "move 0.5 0.2", "frames 75", "release", "frames 30",
        "touch 0.5 0.2", "frames 15", "release", "frames 30",
        "frames 600", "show",
        "click Manger Restart", "frames 120", "show",
        "frames 900", "show",
        "click HintPop DeActivation", "click Manger Home", "frames 30", "show",
    };

    public static int Main(string[] args)
    {
        string data = Path.GetFullPath("save");
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
        Directory.CreateDirectory(data);

        List<string> lines = new List<string>();
        if (Console.IsInputRedirected)
            for (string line = Console.ReadLine(); line != null; line = Console.ReadLine()) lines.Add(line);
        if (lines.All(string.IsNullOrWhiteSpace)) lines = DefaultSession.ToList();

        Console.SetOut(new Collapsed(Console.Out));
        Scenes.Boot(data);
        foreach (string line in lines)
        {
            try { Run(line.Trim()); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Bad command: " + line);
            }
        }
        Console.WriteLine(Engine.Errors.Count == 0 ? "No script errors." : Engine.Errors.Count + " script error(s).");
        Console.Out.Flush();
        return Engine.Errors.Count == 0 ? 0 : 1;
    }

    static void Run(string line)
    {
        if (line == "" || line.StartsWith("#")) return;
        Console.WriteLine("> " + line);
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "frames":
                for (int i = int.Parse(w[1]); i > 0; i--) Engine.Step(FrameTime);
                break;
            case "touch":
            case "move":
                pointer = new Vector2(Fraction(w[1]) * Screen.width, Fraction(w[2]) * Screen.height);
                Engine.SetPointer(pointer, true);
                Engine.Step(FrameTime);
                break;
            case "release":
                Engine.SetPointer(pointer, false);
                Engine.Step(FrameTime);
                break;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                Engine.Step(FrameTime);
                break;
            case "click":
                Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                Engine.Step(FrameTime);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    static float Fraction(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// What a UI button does: calls the public method on a component of the named object. The object must
    /// be visible, or a hidden child of a visible object (a closed panel a button may open).
    /// </summary>
    static void Click(string name, string method, string arg)
    {
        GameObject go = Scenes.Find(name);
        Transform parent = go ? go.transform.parent : null;
        if (!go || !(go.activeInHierarchy || parent == null || parent.gameObject.activeInHierarchy))
        {
            Console.WriteLine(go ? name + " is not on screen" : "No object named " + name);
            return;
        }
        int count = arg == null ? 0 : 1;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
            if (m == null) continue;
            object[] values = count == 0 ? new object[0]
                : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            try { m.Invoke(mb, values); }
            catch (TargetInvocationException e)
            {
                Engine.Errors.Add(e.InnerException);
                Console.WriteLine("Exception: " + e.InnerException);
            }
            return;
        }
        Console.WriteLine("No method " + method + " on " + name);
    }

    /// <summary>Prints the open panels, every visible Text (not empty, not faded out), the tank, the boss and the pick-ups.</summary>
    static void Show()
    {
        Console.WriteLine("--- screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
        string[] open = Scenes.Panels.Where(p => p && p.activeInHierarchy).Select(p => p.name).ToArray();
        Console.WriteLine("panels: " + (open.Length > 0 ? string.Join(", ", open) : "none"));
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.text != "" && t.color.a > 0) Console.WriteLine("  " + t.name + ": " + t.text);
        player tank = UnityEngine.Object.FindObjectOfType<player>();
        if (tank)
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "tank: x {0:0.00} y {1:0.00} heading {2:0} speed {3:0.00}{4}",
                tank.transform.position.x, tank.transform.position.y, tank.transform.eulerAngles.z, tank.speed,
                Manger.Score > 0 || Manger.CollectedPoints > 0 ? ", score " + Manger.Score + ", coins " + Manger.CollectedPoints : ""));
        else
            Console.WriteLine("tank: none");
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<Boss>().Select(b => b.gameObject).Concat(GameObject.FindGameObjectsWithTag("Powers")))
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: x {1:0.00} y {2:0.00}", go.name, go.transform.position.x, go.transform.position.y));
        Console.WriteLine("---");
    }

    /// <summary>The log with a run of identical lines (a script printing every frame) written once and counted.</summary>
    class Collapsed : TextWriter
    {
        readonly TextWriter to;
        string last;
        int repeats;

        public Collapsed(TextWriter to) { this.to = to; }
        public override Encoding Encoding => to.Encoding;

        public override void WriteLine(string line)
        {
            if (line == last)
            {
                repeats++;
                return;
            }
            Flush();
            to.WriteLine(line);
            last = line;
        }

        public override void Write(char value)
        {
            Flush();
            last = null;
            to.Write(value);
        }

        public override void Flush()
        {
            if (repeats > 0) to.WriteLine("  (" + repeats + " more times)");
            repeats = 0;
            to.Flush();
        }
    }
}
