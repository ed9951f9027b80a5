using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the program does, in a fresh save folder, and drives its frames. The connection
/// check's http://google.com goes through http_proxy to a listener on this machine, which answers
/// with <see cref="Page"/> (null: the connection is closed with no reply).
/// </summary>
public static class Harness
{
    public static string Page = "<html itemtype=\"http://schema.org/WebPage\">";
    static readonly TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);

    static Harness()
    {
        proxy.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
        new Thread(Serve) { IsBackground = true }.Start();
    }

    static void Serve()
    {
        while (true)
        {
            using (TcpClient client = proxy.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine()) { }
                string page = Page;
                if (page == null) continue;
                byte[] body = Encoding.UTF8.GetBytes(page);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }

    public static Manger Manger => Scenes.Get<Manger>("Manger");

    /// <summary>A save folder no run has used.</summary>
    public static string NewSave() => Path.Combine(Path.GetTempPath(), "tanks-" + Guid.NewGuid().ToString("N"));

    /// <summary>A first start in a new save folder (or the given one), then, when
    /// <paramref name="toGame"/>, English is picked and Game1 loads with the saved level set to
    /// <paramref name="level"/> (0 is the tutorial).</summary>
    public static string Boot(bool toGame = true, string dataPath = null, int level = 0)
    {
        dataPath = dataPath ?? NewSave();
        Scenes.Boot(dataPath);
        if (toGame)
        {
            Frames(2);
            SaveLoad.SetInt("Level", level);
            Scenes.Get<LoadScene>("LoadScene").SelectLanguge(false);
            Frames(40);
        }
        return dataPath;
    }

    /// <summary>Boots into Game1 at <paramref name="level"/> and starts a round with the skin, as its
    /// button does; returns the tank.</summary>
    public static player StartRound(int skin, int level = 1)
    {
        Boot(level: level);
        Manger.StartGame(skin);
        Frames(2);
        return Manger.ThePlayer.GetComponent<player>();
    }

    /// <summary>Moves the pointer to screen fractions x, y, held or not, and runs one frame.</summary>
    public static void Pointer(float x, float y, bool held)
    {
        Engine.SetPointer(new Vector2(x * Screen.width, y * Screen.height), held);
        Frames(1);
    }

    /// <summary>What the game logs (Debug.Log, print, sound, ad and analytics lines) while it runs.</summary>
    public static string Captured(Action run)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Step(1f / 60f);
    }
}
