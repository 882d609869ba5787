/*
 * Shared helpers: finding the local IPv4 address, picking 2D objects under a screen point, parsing
 * hex colours, and reading and writing JSON settings and rank data. File paths are taken relative
 * to the folder that holds the data folder, so Read, Write and ReadGameConfig all use the same
 * place. ReadGameConfig and ReadRank prefer a saved file under Output. Without one, they fall back
 * to a bundled resource or an empty object.
 */
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class GPUtils
{
    // 0 : 기본, 7 : 미스
    public static string[] TextColor = new string[] {
        "FFFFFFFF", "FFFF00FF", "00FF00FF", "00FFFFFF", "0000FFFF", "FF00FFFF", "FF8000FF", "FF0000FF"
    };

    /// <summary>
    /// Returns the first IPv4 address that is not loopback, on the first interface that is up and
    /// not loopback, in the order the system lists them. If there is none, it returns the loopback
    /// text.
    /// </summary>
    public static string GetLocalIP()
    {
        foreach (NetworkInterface network in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (network.OperationalStatus != OperationalStatus.Up || network.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                continue;

            foreach (UnicastIPAddressInformation address in network.GetIPProperties().UnicastAddresses)
            {
                if (address.Address.AddressFamily == AddressFamily.InterNetwork && !System.Net.IPAddress.IsLoopback(address.Address))
                    return address.Address.ToString();
            }
        }
        return "127.0.0.1";
    }

    public static GameObject GetCilckGameObject2D(Vector3 vector3, Camera camera)
    {
        // The screen point becomes a world point through the given camera, and only one 2D
        // collider there is taken. The result is null when nothing is hit.
        Collider2D collider = Physics2D.OverlapPoint(camera.ScreenToWorldPoint(vector3));
        return collider != null ? collider.gameObject : null;
    }

    public static GameObject[] GetCilckGameObjects2D(Vector3 vector3, Camera camera)
    {
        Collider2D[] colliders = Physics2D.OverlapPointAll(camera.ScreenToWorldPoint(vector3));
        // When no collider covers the point, this gives null rather than an empty array, so
        // callers must check for null.
        return colliders.Length > 0 ? colliders.Select(c => c.gameObject).ToArray() : null;
    }

    // "RRGGBBAA"
    public static Color HexToColor(string hex)
    {
        float[] c = new float[4];
        for (int i = 0; i < 4; i++)
        {
            // Each pair of hex digits becomes one channel from 0 to 1; "FF8000FF" gives 1, about
            // 0.50, 0 and 1. Fewer than eight hex digits make Substring or ToInt32 throw.
            c[i] = System.Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f;
        }
        return new Color(c[0], c[1], c[2], c[3]);
    }

    public static void AddChild(GameObject parent, GameObject child)
    {
        // Assigning parent keeps the child's world position, as SetParent with worldPositionStays
        // true does.
        child.transform.parent = parent.transform;
    }

    // Assets 폴더 옆 (절대 경로는 그대로)
    public static string PathForDocumentsFile(string filename)
    {
        // Application.dataPath is the data folder, and its parent is used, so "Output/config"
        // lands in an Output folder next to the data folder.
        return Path.Combine(Path.GetDirectoryName(Application.dataPath), filename);
    }

    public static string Read(string path)
    {
        return File.ReadAllText(PathForDocumentsFile(path));
    }

    public static void Write(string path, JObject jObject)
    {
        path = PathForDocumentsFile(path);
        // The folder is made first, because WriteAllText fails when the directory is missing.
        // CreateDirectory resolves the path again, which leaves an already rooted path unchanged.
        CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, jObject.ToString());
    }

    public static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(PathForDocumentsFile(path));
    }

    static JObject ReadResource(string name)
    {
        // Loads a TextAsset by name from a Resources folder and parses its text as a JSON object.
        // It throws if the text is not an object.
        return JObject.Parse(Resources.Load<TextAsset>(name).text);
    }

    public static JObject ReadConfig()
    {
        return ReadResource("config");
    }

    public static JObject ReadSensorConfig(string name)
    {
        return ReadResource(name);
    }

    // 저장된 설정 (SettingPage.Save) 이 있으면 그것을, 없으면 기본값
    public static JObject ReadGameConfig(string name)
    {
        // The name is used only when no saved config exists; a saved file always takes precedence.
        if (File.Exists(PathForDocumentsFile("Output/config")))
        {
            return JObject.Parse(Read("Output/config"));
        }
        return ReadResource(name);
    }

    public static JObject ReadRank()
    {
        // If no saved rank file exists, the result is an empty object rather than an error.
        if (File.Exists(PathForDocumentsFile("Output/52414E4B5344415441")))
        {
            return JObject.Parse(Read("Output/52414E4B5344415441"));
        }
        return new JObject();
    }
}
