// Drives the program as the player does: one scene for the whole process, started fresh for each test.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    public static readonly string Output = Path.Combine(AppContext.BaseDirectory, "Output");

    protected Game() => Start(fresh: true);

    // A new start of the program; fresh: as first installed, without saved settings and ranks.
    protected static void Start(bool fresh = false, Action<JObject> settings = null)
    {
        Host.Quit();
        Host.Errors.Clear();
        if (fresh && Directory.Exists(Output))
            Directory.Delete(Output, true);
        if (settings != null)
        {
            JObject config = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Resources/setting_game3001.json")));
            settings(config);
            Directory.CreateDirectory(Output);
            File.WriteAllText(Path.Combine(Output, "config"), config.ToString());
        }
        PlayerData._bIsPlay = false;
        SceneObjects.Create();
        new GameObject("Main").AddComponent<MainScript>();
        Host.Run(0.1f);
    }

    public void Dispose()
    {
        Host.Quit();
        Assert.Empty(Host.Errors);
    }

    protected static GAME_STATE State => MainScript.eGAME_STATE;

    protected static void Key(string keys)
    {
        Host.Press(keys.Select(c => Enum.Parse<KeyCode>(c.ToString())).ToArray());
        Host.Run(0.1f);
    }

    protected static void Keys(params string[] keys)
    {
        foreach (string key in keys)
            Key(key);
    }

    protected static void Shot(float x, float y)
    {
        Host.Shoot(x, y);
        Host.Run(0.1f);
    }

    protected static GameObject Object(string path)
    {
        string[] parts = path.Split('/', 2);
        GameObject root = GameObject.Find(parts[0]);
        return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
    }

    protected static string Text(string path) => Object(path).GetComponent<Text>().text;

    // From the ready page (dial keys at start): Agree, then past STAND BY.
    protected static void Agree()
    {
        Keys("D", "D", "D", "S");
        Assert.Equal(GAME_STATE.GAME, State);
        Host.Run(4f);
    }

    // Shots that drop every target of the course shown, after one miss on its first target.
    protected static void ClearCourse()
    {
        var shots = Targets().ToList();
        shots.Insert(1, shots[0]);
        foreach (var (x, y) in shots)
            Shot(x, y);
    }

    static (float, float)[] Targets()
    {
        switch (GamePage.eGAME_STATE)
        {
            case GamePage.GAME_STATE.A:
                float[] rows = { 204, 425, 645, 867, 1086, 1309 };
                GameObject[] targets = GameObject.FindGameObjectsWithTag("TypeA");
                return rows.Select((top, i) => (targets[i].transform.localPosition.x == 395f ? 270f : 810f, 1920 - top - 72)).ToArray();
            case GamePage.GAME_STATE.B:
                return new[] { (540f, 1600f), (540f, 960f), (540f, 320f) };
            case GamePage.GAME_STATE.C:
                return new[] { (150f, 1500f), (400f, 1500f), (680f, 1500f), (400f, 1000f), (660f, 1000f), (930f, 1000f) };
            case GamePage.GAME_STATE.D:
                return new[] { (180f, 960f), (540f, 960f), (900f, 960f) };
        }
        throw new InvalidOperationException("no course shown: " + GamePage.eGAME_STATE);
    }

    // A display on another loopback address.
    protected static void Send(string fromIP, string json)
    {
        using (UdpClient display = new UdpClient(new IPEndPoint(IPAddress.Parse(fromIP), 0)))
        {
            byte[] data = Encoding.UTF8.GetBytes(json);
            display.Send(data, data.Length, "127.0.0.1", MainScript.UDP_PORT);
        }
    }

    // Runs frames in real time until the condition holds (packets arrive on another thread).
    protected static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++)
        {
            Thread.Sleep(10);
            Host.Frame();
        }
        Assert.True(condition());
    }
}
