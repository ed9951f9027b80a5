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

    /// <summary>A first start in a new save folder, then the frames that load Game1 when
    /// <paramref name="toGame"/> (English is picked).</summary>
    public static string Boot(bool toGame = true, string dataPath = null)
    {
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "tanks-" + Guid.NewGuid().ToString("N"));
        Scenes.Boot(dataPath);
        if (toGame)
        {
            Frames(2);
            Scenes.Get<LoadScene>("LoadScene").SelectLanguge(false);
            Frames(40);
        }
        return dataPath;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Step(1f / 60f);
    }
}
