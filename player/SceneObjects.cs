// What the unshipped Unity scene holds and no lookup by name can make:
// the tagged targets of courses A and C, and the toggles (with their groups) of the game settings.
using UnityEngine;
using UnityEngine.UI;

public static class SceneObjects
{
    public static void Create()
    {
        Targets("Target Type A", "TypeA", "Type A {0}");
        Targets("Target Type C", "TypeC", "Type C {0}");

        Transform settings = GameObject.Find("GameSettingPanel").transform;
        Toggles(settings.Find("Device Display GameObject"), "Random", "Time About");
        Toggles(settings.Find("Target Show GameObject"), "Group", "Random", "Time About");
        settings.Find("Vol Etc GameObject/Vol");
        Toggles(settings.Find("Vol Etc GameObject"), "C2", "XU4");
    }

    static void Targets(string panel, string tag, string name)
    {
        Transform parent = GameObject.Find(panel).transform;
        for (int i = 0; i < 6; i++)
            parent.Find(string.Format(name, i)).gameObject.tag = tag;
    }

    static void Toggles(Transform parent, params string[] names)
    {
        ToggleGroup group = parent.GetComponent<ToggleGroup>();
        foreach (string name in names)
            parent.Find(name).GetComponent<Toggle>().group = group;
    }
}
