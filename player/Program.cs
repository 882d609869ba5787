// The example that plays Unity's part: it adds MainScript to a GameObject, runs frames and feeds the input
// typed on standard input. After each command it prints the state and the texts shown on active objects.
//   key S | key SM    switch box keys (several letters: pressed together)
//   shot X Y          a shot at screen pixels, origin bottom-left
//   type TEXT         text typed into the selected input field, then Enter
//   wait SECONDS      simulated seconds
//   quit
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        SceneObjects.Create();
        new GameObject("Main").AddComponent<MainScript>();
        Host.Run(0.1f);
        Print();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            string argument = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "key":
                        Host.Press(argument.Select(c => Enum.Parse<KeyCode>(c.ToString())).ToArray());
                        break;
                    case "shot":
                        float[] xy = argument.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                        Host.Shoot(xy[0], xy[1]);
                        break;
                    case "type":
                        Host.Type(argument);
                        break;
                    case "wait":
                        Host.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                        break;
                    case "quit":
                        Host.Quit();
                        return 0;
                    default:
                        Console.WriteLine("commands: key S|M|L|R|U|D|SM|LM, shot X Y, type TEXT, wait SECONDS, quit");
                        continue;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line);
                continue;
            }
            Host.Run(0.1f);
            Print();
        }
        Host.Quit();
        return 0;
    }

    static void Print()
    {
        Console.WriteLine("state: " + MainScript.eGAME_STATE);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.gameObject.activeInHierarchy && text.text.Length > 0)
                Console.WriteLine("  {0}: {1}", text.name, text.text.Replace("\n", " "));
        foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
            if (field.gameObject.activeInHierarchy && field.text.Length > 0)
                Console.WriteLine("  {0}: {1}", field.name, field.text);
    }
}
