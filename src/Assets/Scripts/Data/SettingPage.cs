/*
 * Runs a settings panel with two title tabs and a save-button highlight, and loads game
 * configuration into properties and PlayerData fields that other code reads. StartA must run
 * first: it finds the panel objects, loads the general, game and sensor configs, starts the game
 * and level sub-pages and reads rank data. StartShow opens the panel and hands control to the game
 * sub-page. Close re-applies the whole game config, while Cancel only restores the volume. Proc
 * then reports the page number given to StartShow.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingPage : Singleton<SettingPage>
{
    // Setting Object
    GameObject _objSettingPanel = null;
    GameObject _objSelectSaveBtn = null;
    Text _txtGame, _txtLevel;

    // Config Data
    JObject jObjectSensor;

    /// <summary>
    /// _nRet is 0 while the panel is open and becomes _nPage on Close or Cancel; Proc returns it.
    /// </summary>
    int _nRet;
    int _nPage;

    /// <summary>
    /// Game config read from setting_game3001; SetConfigData, AudioVolumeSet and Save all work on
    /// this object.
    /// </summary>
    public JObject jObject { get; private set; }

    public JObject jObjectRank;
    public JObject jsonConfig { get; private set; }
    public bool Back { get; private set; }
    public int Type { get; private set; }
    public int DeviceTpye { get; private set; }
    public int LoopCount { get; private set; }
    public int Penalty { get;  private set; }
    public int DisplayType { get;  private set; }
    public int TargetType { get; private set; }
    public JArray jArray { get; private set; }

    public void StartA()
    {
        _objSettingPanel = GameObject.Find("Setting Panel");
        _objSelectSaveBtn = _objSettingPanel.transform.Find("SaveBtn/Save Select Image").gameObject;

        _txtGame = _objSettingPanel.transform.Find("Game Title Text").GetComponent<Text>();
        _txtLevel = _objSettingPanel.transform.Find("Level Title Text").GetComponent<Text>();

        // Config is read before the sub-pages start, so the properties above already hold their
        // values when those StartA calls run.
        LoadConfig();

        Singleton<GameSettingPage>.Instance.StartA();
        Singleton<LevelSettingPage>.Instance.StartA();

        LoadRankData();
        _objSelectSaveBtn.SetActive(false);
    }

    public void LoadRankData()
    {
        jObjectRank = GPUtils.ReadRank();
    }

    /// <summary>
    /// Page 0 shows the game title as active in white with the level title grey; any other value
    /// does the reverse.
    /// </summary>
    public void ChangePage(int n)
    {
        if(n == 0)
        {
            _txtGame.color = Color.white;
            _txtLevel.color = Color.grey;
        }
        else
        {
            _txtLevel.color = Color.white;
            _txtGame.color = Color.grey;
        }
    }

    /// <summary>
    /// A selected title gets the color parsed from the hex string, and deselecting sets it to
    /// white, whatever ChangePage last set.
    /// </summary>
    public void SelectTitle(int page, bool select)
    {
        if (page == 0)
        {
            if(select)
            {
                _txtGame.color = GPUtils.HexToColor("175F04FF");
            }
            else
            {
                _txtGame.color = Color.white;
            }
        }
        else
        {
            if(select)
            {
                _txtLevel.color = GPUtils.HexToColor("175F04FF");
            }
            else
            {
                _txtLevel.color = Color.white;
            }
        }
    }

    public void SelectSaveButton(bool isOn)
    {
        _objSelectSaveBtn.SetActive(isOn);
    }

    public void LoadConfig()
    {
        jsonConfig = GPUtils.ReadConfig();
        jObject = GPUtils.ReadGameConfig("setting_game3001");

        // The type key must exist in the general config: for a missing key the indexer yields null
        // and ToString throws.
        Type = int.Parse(jsonConfig["type"].ToString());

        //Type 0 : 시타(Unlimit), 1 : 사격장, 2 : 평가, 3: S/S, 4:sniper(2line)
        if (jObject.ContainsKey("dt"))
        {
            // Without a dt key DeviceTpye keeps its previous value, which is 0 before the first
            // load.
            DeviceTpye = int.Parse(jObject["dt"].ToString());
        }

        if (jsonConfig.ContainsKey("SB")) // 초기 쇼티보드 설정
        {
            Back = bool.Parse(jsonConfig["SB"].ToString());
        }
        else
        {
            Back = false;
        }

        LoadSensorData(Type);
    }

    // 센서 설정
    void LoadSensorData(int type)
    {
        // The sensor config file is chosen by the warningtype value of the general config.
        string sensorName = jsonConfig["warningtype"].ToString();
        jObjectSensor = GPUtils.ReadSensorConfig(sensorName);
        // The Newtonsoft object is serialized to text and reparsed with System.Net.Json, since
        // SetMathConfig is given that library's JsonObject.
        JsonObject jObject = new JsonTextParser().Parse(jObjectSensor.ToString());
        Singleton<NewMath>.Instance.SetMathConfig(jObject);
        Debug.LogError(string.Format("{0} Load...", sensorName));
        SetConfigData();
    }

    // 사운드 설정
    void SetConfigData()
    {
        AudioVolumeSet();

        PlayerData._nLimiteTimerCount = (int.Parse(jObject["playTimeSec"].ToString()));
        PlayerData._nLimitShootCount = int.Parse(jObject["bullet"].ToString());

        // Stored as four times the loop setting, so loop 3 gives a LoopCount of 12.
        LoopCount = int.Parse(jObject["loop"].ToString()) * 4;
        Penalty = int.Parse(jObject["penalty"].ToString());
        DisplayType = int.Parse(jObject["dshow"].ToString());
        TargetType = int.Parse(jObject["tshow"].ToString());
        // The as cast yields null when nLevelPoint is missing or is not an array, instead of
        // throwing.
        jArray = jObject["nLevelPoint"] as JArray;
    }

    /// <summary>
    /// n = 0 : scene 1 = shytarget
    /// </summary>
    public void StartShow(int n)
    {
        _nRet = 0;
        _nPage = n;

        SetActive(true);
        Singleton<ShotPage>.Instance.AllClear(true);

        // Both input callbacks are set to null before the game sub-page is shown.
        Singleton<SwitchData>.Instance.OnCallbackKeyEnded(null);
        Singleton<SensorData>.Instance.OnCallbackTouchEnded(null);

        Singleton<GameSettingPage>.Instance.StartShow();
    }
    public void SetActive(bool bIsActive)
    {
        _objSettingPanel.SetActive(bIsActive);
    }

    public bool GetActive()
    {
        return _objSettingPanel.activeSelf;
    }

    private void AudioVolumeSet()
    {
        int overlayVolume = int.Parse(jObject["vol"].ToString());
        // vol is a percentage: 75 becomes a volume of 0.75.
        SingletonA<AudioPlayer>.Instance.Volume(overlayVolume * 0.01f);
    }

    public void Close()
    {
        // Close re-applies every value from jObject, unlike Cancel, which only resets the volume
        // from it.
        SetConfigData();
        _objSelectSaveBtn.SetActive(false);
        SetActive(false);
        // Proc now returns the page passed to StartShow; for page 0 it stays 0, the same as while
        // the panel is open.
        _nRet = _nPage;
    }
    public void Cancel()
    {
        _objSelectSaveBtn.SetActive(false);
        Singleton<GameSettingPage>.Instance.Close();
        Singleton<LevelSettingPage>.Instance.Close();
        AudioVolumeSet();
        SetActive(false);
        _nRet = _nPage;
    }

    public void Save()
    {
        GPUtils.Write("Output/config", jObject);
    }

    public void SaveRankData()
    {
        // Rank data goes to its own file under Output, separate from the config written by Save.
        GPUtils.Write("Output/52414E4B5344415441", jObjectRank);
    }

    public int Proc()
    {
        return _nRet;
    }
}
