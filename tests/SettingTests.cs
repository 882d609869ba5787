/*
 * Opens the settings with L and M together from the rules page and checks the game settings, level
 * points, volume and device pages. A confirm saves changes to Output/config, and Start without
 * fresh reads them back; a cancel leaves no config file and keeps the old values.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingTests : Game
{
    static JObject Saved() => JObject.Parse(File.ReadAllText(Path.Combine(Output, "config")));

    /// <summary>
    /// Reads the text of the InputField in the first child of a named group on the game settings
    /// page.
    /// </summary>
    static string Field(string group) => Object("GameSettingPanel/" + group).transform.GetChild(0).Find("InputField").GetComponent<InputField>().text;

    static PrefabSettingLevelData Level(int n) => Singleton<LevelSettingPage>.Instance.prefabSettingLevelDatas[n];

    [Fact]
    public void GameSettingsAreSavedAndReadBackByANewStart()
    {
        // Seeds a config with penalty 2015, so the saved 2005 shows a step down from the seeded
        // value.
        Start(fresh: true, settings: s => s["penalty"] = 2015);
        Key("LM");
        Assert.True(Object("GameSettingPanel").activeSelf);
        Assert.Equal("60", Field("Play Time GameObject"));
        Keys("D", "R", "D", "L", "L", "D", "R", "D", "D", "D", "S");
        Keys("D", "D", "D", "D", "D", "D", "D", "S");

        Assert.Equal(GAME_STATE.RULES, State);
        JObject saved = Saved();
        Assert.Equal(65, (int)saved["playTimeSec"]);
        Assert.Equal(2005, (int)saved["penalty"]);
        Assert.Equal(2, (int)saved["loop"]);
        Assert.Equal(0, (int)saved["tshow"]);
        Assert.Equal(8, Singleton<SettingPage>.Instance.LoopCount);

        Start();
        Assert.Equal(65, PlayerData._nLimiteTimerCount);
        Assert.Equal(2005, Singleton<SettingPage>.Instance.Penalty);
        Key("LM");
        Assert.Equal("65", Field("Play Time GameObject"));
        // The penalty is kept in milliseconds and shown in seconds, so 2005 reads as "2.005".
        Assert.Equal("2.005", Field("Miss Penalty GameObject"));
    }

    [Fact]
    public void TouchOnGroupSelectsTheFirstTargetShowToggle()
    {
        Key("LM");
        // The collider lets the shot at screen centre hit Background; the toggle checked sits on
        // its parent Group.
        Object("GameSettingPanel/Target Show GameObject/Group/Background").AddComponent<BoxCollider2D>().size = new Vector2(50, 50);
        Shot(540, 960);
        Assert.True(Object("GameSettingPanel/Target Show GameObject/Group").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void CancelKeepsTheSettings()
    {
        Keys("LM", "D", "R", "M");
        Assert.Equal(GAME_STATE.RULES, State);
        Assert.False(Object("Setting Panel").activeSelf);
        // With no config file nothing was saved, so the 60 s limit stays.
        Assert.False(File.Exists(Path.Combine(Output, "config")));
        Assert.Equal(60, PlayerData._nLimiteTimerCount);
    }

    [Fact]
    public void LevelPointsMoveTheNextRangeAndAreSaved()
    {
        Keys("LM", "R");
        Assert.True(Object("LevelSettingPanel").activeSelf);
        Assert.False(Object("GameSettingPanel").activeSelf);
        Keys("D", "R", "R");

        Assert.Equal(12, Level(0).GetValue());
        Assert.Equal("12", Level(0).transform.Find("Level Value Text").GetComponent<Text>().text);
        // The next level's range starts at this level's value: 12 here, up to 20 for level 1.
        Assert.Equal("12 ~ 20", Level(1).transform.Find("Level Range Text").GetComponent<Text>().text);

        Keys("U", "U", "S");
        Assert.Equal(GAME_STATE.RULES, State);
        // U, U, then S confirms and saves; nLevelPoint holds the level values in order.
        Assert.Equal(12, (int)Saved()["nLevelPoint"][0]);

        Start();
        Assert.Equal(12, Level(0).GetValue());
        Assert.Equal(20, Level(1).GetValue());
    }

    [Fact]
    public void LevelPointButtonsAreFoundByName()
    {
        Keys("LM", "R");
        GameObject minus = Level(4).transform.Find("Level Value Minus 4").gameObject;
        minus.AddComponent<BoxCollider2D>().size = new Vector2(50, 50);

        Shot(540, 960);
        // One shot on the minus button lowers level 4 to 49, and its own range now ends at the new
        // value.
        Assert.Equal(49, Level(4).GetValue());
        Assert.Equal("40 ~ 49", Level(4).transform.Find("Level Range Text").GetComponent<Text>().text);
    }

    [Fact]
    public void BothKeysOnTheLevelPageCancel()
    {
        // SM presses both keys in one step, which cancels the level page without saving.
        Keys("LM", "R", "D", "R", "SM");
        Assert.Equal(GAME_STATE.RULES, State);
        Assert.False(Object("LevelSettingPanel").activeSelf);
        Assert.False(File.Exists(Path.Combine(Output, "config")));
    }

    [Fact]
    public void VolumeFollowsTheSliderAndIsRestoredOnCancel()
    {
        Assert.Equal(0.5f, AudioListener.volume);
        Key("LM");
        Host.Press(KeyCode.D);
        // The test expects the button sound to be playing right after the press, before any Run,
        // with no miss sound.
        Assert.True(SingletonA<AudioPlayer>.Instance.IsPlaying("Etc", "Button"));
        Assert.False(SingletonA<AudioPlayer>.Instance.IsPlaying("MissA", "MissA1"));

        Keys("D", "D", "D", "D", "D", "D", "D", "D", "R");
        // Eight D presses and R move the volume to 0.55, shown as the percent "55"; M then
        // restores 0.5.
        Assert.Equal(0.55f, AudioListener.volume, 3);
        Assert.Equal("55", Text("GameSettingPanel/Vol Etc GameObject/Vol/Vol Text"));
        Key("M");
        Assert.Equal(0.5f, AudioListener.volume);
    }

    [Fact]
    public void DeviceSettingPanelOpensFromTheGameSettings()
    {
        Keys("LM", "U", "U", "S");
        Assert.True(Singleton<DeviceSettingPanel>.Instance.Show);
        // The device panel sits at its parent's origin and hides the game settings; S closes it,
        // and M then leaves to RULES.
        Assert.Equal(Vector3.zero, Object("Device Setting Panel").transform.localPosition);
        Assert.False(Object("GameSettingPanel").activeSelf);

        Key("S");
        Assert.False(Singleton<DeviceSettingPanel>.Instance.Show);
        Assert.True(Object("GameSettingPanel").activeSelf);
        Key("M");
        Assert.Equal(GAME_STATE.RULES, State);
    }
}
