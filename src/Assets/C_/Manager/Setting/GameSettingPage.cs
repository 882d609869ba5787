/*
 * Runs the game-settings panel: it loads values from the shared settings JSON held by SettingPage,
 * lets the player change them, and writes them back. Input comes either as screen touches, which
 * are hit-tested and mapped to a selection index by the names of the touched object, its parent
 * and its grandparent, or as key strings that move through selection indices 0 to 13. SelectAction
 * moves the highlight to match the index, ValueAction changes numeric fields, and
 * ValueSelectAction turns toggles on or runs actions. StartA must run once before any other
 * method, because it caches every UI reference the rest of the class uses.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class GameSettingPage : Singleton<GameSettingPage>
{
    private GameObject _objGameSettingPanel;
    private int _nRet = 0;

    private GameObject _objPlayTime;
    private GameObject _objMissPenalty;
    private GameObject _objLoopCount;
    private GameObject _objDeviceDisplay;
    private GameObject _objTargetShow;
    private GameObject _objVolEtc;

    /// <summary>
    /// Grandparent names that IndexCheck compares against to find which settings section a touched
    /// object belongs to; the entries are read by position, so their order matters.
    /// </summary>
    private string[] parents = new string[] { "Play Time GameObject","Miss Penalty GameObject","Loop Count GameObject"
    ,"Device Display GameObject","Target Show GameObject","Vol Etc GameObject","Vol"};
    /// <summary>
    /// Names of touched objects or their parents, read by position in IndexCheck; reordering the
    /// entries changes which control a touch maps to.
    /// </summary>
    private string[] subParents = new string[] { "Up Image","Down Image","Random","Time About","Group","Down","Up"
    ,"C2","XU4","Device Set","Game Title Text","Level Title Text"};

    /// <summary>
    /// Highlight objects; selection index k highlights entry k-1, so indices 1 to 12 map onto the
    /// 12 entries, index 0 is the page title and index 13 is the save button.
    /// </summary>
    private GameObject[] _objSelectImages;
    private UnityEngine.UI.InputField[] _inputFields;
    private UnityEngine.UI.Toggle[] _deviceToggles;
    private UnityEngine.UI.Toggle[] _targetToggles;
    private UnityEngine.UI.Toggle[] _etcToggles;
    private UnityEngine.UI.Button _btnDeviceSet;
    private UnityEngine.UI.Slider _sliderVol;
    private UnityEngine.UI.Text _txtVol;
    JObject jObject = null;

    private int _nSelectIndex = 0;
    private int _nVol = 0;

    /// <summary>
    /// Looks up the panel by name and caches its six section objects; Find returns null for a
    /// missing name, so a renamed object makes the following .gameObject calls throw. Ends by
    /// hiding the panel until StartShow is called.
    /// </summary>
    public void StartA() 
    {
        _nRet = 0;
        _nSelectIndex = 0;
        _objGameSettingPanel = GameObject.Find("GameSettingPanel");

        _objPlayTime = _objGameSettingPanel.transform.Find("Play Time GameObject").gameObject;
        _objMissPenalty = _objGameSettingPanel.transform.Find("Miss Penalty GameObject").gameObject;
        _objLoopCount = _objGameSettingPanel.transform.Find("Loop Count GameObject").gameObject;
        _objDeviceDisplay = _objGameSettingPanel.transform.Find("Device Display GameObject").gameObject;
        _objTargetShow = _objGameSettingPanel.transform.Find("Target Show GameObject").gameObject;
        _objVolEtc = _objGameSettingPanel.transform.Find("Vol Etc GameObject").gameObject;
        SetSelectObjs();
        Close();
    }

    /// <summary>
    /// Caches the highlight objects, input fields, toggles, button and slider from fixed child
    /// positions, so reordering children in the scene changes which control each entry refers to.
    /// </summary>
    private void SetSelectObjs()
    {
        _objSelectImages = new GameObject[12];
  
         _objSelectImages[0] = _objPlayTime.transform.GetChild(0).Find("Select Image").gameObject;
         _objSelectImages[1] = _objMissPenalty.transform.GetChild(0).Find("Select Image").gameObject;
         _objSelectImages[2] = _objLoopCount.transform.GetChild(0).Find("Select Image").gameObject;
         _objSelectImages[3] = _objDeviceDisplay.transform.GetChild(0).Find("Select Image").gameObject;
         _objSelectImages[4] = _objDeviceDisplay.transform.GetChild(1).Find("Select Image").gameObject;
         _objSelectImages[5] = _objTargetShow.transform.GetChild(0).Find("Select Image").gameObject;
         _objSelectImages[6] = _objTargetShow.transform.GetChild(1).Find("Select Image").gameObject;
         _objSelectImages[7] = _objTargetShow.transform.GetChild(2).Find("Select Image").gameObject;
         // Entry 8 is the slider handle, not a separate highlight image: it stays visible and is
         // recoloured by SelectVol instead of being shown or hidden.
         _objSelectImages[8] = _objVolEtc.transform.GetChild(0).Find("Slider/Handle Slide Area/Handle").gameObject;
         _objSelectImages[9] = _objVolEtc.transform.GetChild(1).Find("Select Image").gameObject;
        _objSelectImages[10] = _objVolEtc.transform.GetChild(2).Find("Select Image").gameObject;
        _objSelectImages[11] = _objVolEtc.transform.GetChild(3).Find("Select Image").gameObject;

        _inputFields = new UnityEngine.UI.InputField[3];
         _inputFields[0] = _objPlayTime.transform.GetChild(0).Find("InputField").GetComponent<UnityEngine.UI.InputField>();
         _inputFields[1] = _objMissPenalty.transform.GetChild(0).Find("InputField").GetComponent<UnityEngine.UI.InputField>();
         _inputFields[2] = _objLoopCount.transform.GetChild(0).Find("InputField").GetComponent<UnityEngine.UI.InputField>();

        _deviceToggles = _objDeviceDisplay.transform.GetComponentsInChildren<UnityEngine.UI.Toggle>();
        _targetToggles = _objTargetShow.transform.GetComponentsInChildren<UnityEngine.UI.Toggle>();
        _etcToggles = _objVolEtc.transform.GetComponentsInChildren<UnityEngine.UI.Toggle>();

        _btnDeviceSet = _objVolEtc.transform.GetChild(3).Find("Device Set Btn").GetComponent<UnityEngine.UI.Button>();
        _sliderVol = _objVolEtc.transform.GetChild(0).Find("Slider").GetComponent<UnityEngine.UI.Slider>();
        _txtVol = _objVolEtc.transform.GetChild(0).Find("Vol Text").GetComponent<UnityEngine.UI.Text>();
        // Any change to the slider value, including those made by ValueAction and SetConfig, runs
        // OnVolChange.
        _sliderVol.onValueChanged.AddListener(OnVolChange);
    }

    /// <summary>
    /// Maps a touched object to a selection index and applies the touch. Example: a touch on "Down
    /// Image" under the "Miss Penalty GameObject" section sets the index to 2 and then calls
    /// LeftAction. The index is set before the action, so ValueAction and ValueSelectAction act on
    /// the touched field. Afterwards, every highlight is cleared and SelectAction highlights the
    /// new index.
    /// </summary>
    private void IndexCheck(GameObject gameObject)
    {
        if (gameObject.transform.parent.parent.name.Equals(parents[0]))
        {
            {
                _nSelectIndex = 1;
                if (gameObject.name.Equals(subParents[0]))
                {
                    RightAction();
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    LeftAction();
                }
            }

        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[1]))
        {
            {
                _nSelectIndex = 2;
                if (gameObject.name.Equals(subParents[0]))
                {
                    RightAction();
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    LeftAction();
                }
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[2]))
        {
            {
                _nSelectIndex = 3;
                if (gameObject.name.Equals(subParents[0]))
                {
                    RightAction();
                }
                else if (gameObject.name.Equals(subParents[1]))
                {
                    LeftAction();
                }
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[3]))
        {
            // In the two toggle sections the parent's name, not the object's own name, picks the
            // option.
            if (gameObject.transform.parent.name.Equals(subParents[2]))
            {
                _nSelectIndex = 4;
                ValueSelectAction();
            }
            else if (gameObject.transform.parent.name.Equals(subParents[3]))
            {
                _nSelectIndex = 5;
                ValueSelectAction();
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[4]))
        {
            if (gameObject.transform.parent.name.Equals(subParents[4]))
            {
                _nSelectIndex = 6;
                ValueSelectAction();
            }
            else if (gameObject.transform.parent.name.Equals(subParents[2]))
            {
                _nSelectIndex = 7;
                ValueSelectAction();
            }
            else if (gameObject.transform.parent.name.Equals(subParents[3]))
            {
                _nSelectIndex = 8;
                ValueSelectAction();
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[5]))
        {
            if (gameObject.transform.parent.name.Equals(subParents[7])) 
            {
                _nSelectIndex = 10;
                ValueSelectAction();
            }
            else if (gameObject.transform.parent.name.Equals(subParents[8]))
            {
                _nSelectIndex = 11;
                ValueSelectAction();
            }
            else if (gameObject.transform.parent.name.Equals(subParents[9]))
            {
                // Index 12 opens or closes the device panel; this panel is closed by OnShowDevice,
                // but the highlight update below still runs.
                _nSelectIndex = 12;
                OnShowDevice();
            }
        }
        else if (gameObject.transform.parent.parent.name.Equals(parents[6]))
        {
            // Volume arrows use "Down" and "Up", not the image names used by the three numeric
            // fields.
            _nSelectIndex = 9;
            if (gameObject.name.Equals(subParents[5]))
            {
                LeftAction();
            }
            else if (gameObject.name.Equals(subParents[6]))
            {
                RightAction();
            }
        }
        else if (gameObject.name.Equals(subParents[10]))
        {
            _nSelectIndex = 0;
        }
        else if (gameObject.name.Equals(subParents[11]))
        {
            // Touching the level title switches to the level page and returns early, skipping the
            // highlight update at the end.
            _nSelectIndex = 0;
            Close();
            Singleton<SettingPage>.Instance.ChangePage(1);
            Singleton<LevelSettingPage>.Instance.StartShow();
            return;
        }
        HideSelectImages();
        Singleton<SettingPage>.Instance.SelectTitle(0, false);
        Singleton<SettingPage>.Instance.SelectSaveButton(false);
        SelectAction();
    }

    /// <summary>
    /// Truncates the slider value to an int, shows it with two digits and passes it to the audio
    /// player scaled to 0..1. Example: 5 shows "05" and sets the volume to 0.05.
    /// </summary>
    private void OnVolChange(float _f) 
    {
        _nVol = (int)(_f);
        _txtVol.text = string.Format("{0:D2}", _nVol);
        SingletonA<AudioPlayer>.Instance.Volume(_nVol * 0.01f);
    }

    /// <summary>
    /// Always closes this panel, then shows the device panel if it is hidden, or closes it if it is
    /// shown.
    /// </summary>
    private void OnShowDevice()
    {
        Close();
        if (Singleton<DeviceSettingPanel>.Instance.Show)
        {
            Singleton<DeviceSettingPanel>.Instance.Close();
        }
        else
        {
            Singleton<DeviceSettingPanel>.Instance.StartShow();
        }
    }


    /// <summary>
    /// Opens the page from scratch: selection goes back to the title, the fields are reloaded from
    /// the settings JSON, and this page's touch and key handlers are registered with the input
    /// singletons.
    /// </summary>
    public void StartShow()
    {
        _nRet = 0;
        _nSelectIndex = 0;
        HideSelectImages();
        SetConfig();
        Singleton<SettingPage>.Instance.SelectTitle(0, true);
        Singleton<SettingPage>.Instance.SelectSaveButton(false);
        SetActive(true);
        Singleton<ShotPage>.Instance.AllClear(true);
        Singleton<SensorData>.Instance.OnCallbackTouchEnded(OnTouchEnded);
        Singleton<SwitchData>.Instance.OnCallbackKeyEnded(OnKeyEnded);
    }

    /// <summary>
    /// Reopens the panel and registers the input handlers again, but keeps the current field values
    /// and selection index; SetConfig is not called.
    /// </summary>
    public void SetActive()
    {
        SetActive(true);
        Singleton<ShotPage>.Instance.AllClear(true);
        Singleton<SensorData>.Instance.OnCallbackTouchEnded(OnTouchEnded);
        Singleton<SwitchData>.Instance.OnCallbackKeyEnded(OnKeyEnded);
    }

    public void SetActive(bool bIsActive)
    {
        _objGameSettingPanel.SetActive(bIsActive);
    }

    public void Close()
    {
        SetActive(false);
        Singleton<SettingPage>.Instance.SelectTitle(0, false);
    }

    public bool GetActive()
    {
        return _objGameSettingPanel.activeSelf;
    }

    public void OnTouchEnded(float _fX, float _fY, bool show)
    {
        Vector3 vector3 = new Vector3(_fX, _fY, 0);
        OnTouchEnded(vector3, show);
    }

    public void OnTouchEnded(Vector3 vector3, bool show)
    {
        ShootChecker(vector3, show);
    }

    /// <summary>
    /// Counts the touch and hit-tests it. When show is true, a shot marker is drawn whether or not
    /// anything is hit. A hit on "Save Image" saves and closes before IndexCheck runs. A miss only
    /// plays the miss sound and leaves the selection unchanged.
    /// </summary>
    private void ShootChecker(Vector3 vector3, bool show)
    {
        ++PlayerData._nTouchCount;
        GameObject gameObject = GPUtils.GetCilckGameObject2D(vector3, Camera.main);
        if (show)
        {
            Singleton<ShotPage>.Instance.CreateShot(false, false, vector3, 0);
        }
        if (gameObject != null)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            if (gameObject.name.Equals("Save Image"))
            {
                SaveGameConfig();
                return;
            }
            IndexCheck(gameObject);
        }
        else
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
        }
    }

    /// <summary>
    /// The button sound plays for every key, including strings not handled below. U and D move the
    /// selection, L and R change a value, S activates the selection and M cancels the settings
    /// page.
    /// </summary>
    public void OnKeyEnded(string _skey)
    {
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
        if (_skey.Equals("U"))
        {
            UpAction();
        }
        else if (_skey.Equals("D"))
        {
            DownAction();
        }
        else if (_skey.Equals("L"))
        {
            LeftAction();
        }
        else if (_skey.Equals("R"))
        {
            RightAction();
        }
        else if (_skey.Equals("S"))
        {
            ValueSelectAction();
        }
        else if (_skey.Equals("M"))
        {
            Singleton<SettingPage>.Instance.Cancel();
        }
    }

    /// <summary>
    /// Clears every highlight; entry 8 is the volume handle, which only has its colour reset so the
    /// slider stays usable.
    /// </summary>
    private void HideSelectImages()
    {
        for(int n = 0; n<_objSelectImages.Length; ++n) 
        {
            if (n == 8) 
            {
                SelectVol(false);
            }
            else 
            {
                _objSelectImages[n].SetActive(false);
            }
        }
    } 

    /// <summary>
    /// Colours the volume handle with the selected or unselected colour instead of showing or
    /// hiding it.
    /// </summary>
    private void SelectVol(bool isOn)
    {
        Image img = _objSelectImages[8].GetComponent<Image>();
        if (isOn)
        {
            img.color = GPUtils.HexToColor("175F04FF");
        }
        else 
        {
            img.color = GPUtils.HexToColor("B9B9B9FF");
        }
    }

    /// <summary>
    /// Highlights entry k-1 for index k and clears its two neighbours, k-2 and k, so moving one
    /// step up or down from the previous index leaves exactly one highlight. Example: index 3 hides
    /// entry 1, shows entry 2 and hides entry 3. The cases that touch entry 8 use SelectVol
    /// instead. Index 0 highlights the title, and index 13 clears entry 11 and highlights the save
    /// button.
    /// </summary>
    private void SelectAction()
    {
        switch (_nSelectIndex) 
        {
            case 0:
                Singleton<SettingPage>.Instance.SelectSaveButton(false);
                Singleton<SettingPage>.Instance.SelectTitle(0, true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 1:
                Singleton<SettingPage>.Instance.SelectTitle(0, false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 2:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex-1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 3:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 4:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 5:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 6:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 7:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 8:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                SelectVol(false);
                break;
            case 9:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                SelectVol(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 10:
                SelectVol(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 11:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                _objSelectImages[_nSelectIndex].SetActive(false);
                break;
            case 12:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                _objSelectImages[_nSelectIndex - 1].SetActive(true);
                Singleton<SettingPage>.Instance.SelectSaveButton(false);
                break;
            case 13:
                _objSelectImages[_nSelectIndex - 2].SetActive(false);
                Singleton<SettingPage>.Instance.SelectSaveButton(true);
                Singleton<SettingPage>.Instance.SelectTitle(0, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Steps the value of the selected field up or down and clamps it; indices other than 0, 1, 2,
    /// 3 and 9 do nothing. The field text is parsed each time, so text that is not a valid number
    /// throws.
    /// </summary>
    private void ValueAction(bool isUp) 
    {
        int _n = 0;
        float _f = 0;
        switch (_nSelectIndex)
        {
            // On the title row, left or right switches to the level settings page instead of
            // changing a value.
            case 0:
                Close();
                Singleton<SettingPage>.Instance.ChangePage(1);
                Singleton<LevelSettingPage>.Instance.StartShow();
                break;
            // Play time moves in steps of 5 and is clamped to 5..1000. Examples: 998 goes to 1003
            // and is clamped to 1000; 7 goes to 2 and is raised to 5.
            case 1:
                _n = int.Parse(_inputFields[0].text);
                if (isUp)
                {
                    _n += 5;
                    if (_n > 1000)
                    {
                        _n = 1000;
                    }
                }
                else
                {
                    _n -= 5;
                    if (_n <= 5)
                    {
                        _n = 5;
                    }
                }
                _inputFields[0].text = _n.ToString();
                break;
            // Penalty is shown as the stored value divided by 1000, so one step of 0.005 is 5
            // stored units. It is clamped to 0..1000 and shown with three decimals.
            case 2:
                _f = float.Parse(_inputFields[1].text);
                if (isUp)
                {
                    _f += 0.005f;
                    if (_f > 1000)
                    {
                        _f = 1000;
                    }
                }
                else
                {
                    _f -= 0.005f;
                    if (_f <= 0)
                    {
                        _f = 0;
                    }
                }
                _inputFields[1].text = string.Format("{0:F3}", _f);
                break;
            // Loop count moves in steps of 1 and is clamped to 1..10.
            case 3:
                _n = int.Parse(_inputFields[2].text);
                if (isUp)
                {
                    _n += 1;
                    if (_n > 10)
                    {
                        _n = 10;
                    }
                }
                else
                {
                    _n -= 1;
                    if (_n <= 1)
                    {
                        _n = 1;
                    }
                }
                _inputFields[2].text = _n.ToString();
                break;
            // Volume moves in steps of 5 within 0..100. Assigning the slider value runs
            // OnVolChange, which updates the text and the audio volume.
            case 9:
                if (isUp)
                {
                    _nVol += 5;

                    if (_nVol > 100)
                    {
                        _nVol = 100;
                    }
                }
                else
                {
                    _nVol -= 5;
                    if (_nVol <= 0)
                    {
                        _nVol = 0;
                    }
                }
                _sliderVol.value = _nVol;
                break;
        }
    }

    /// <summary>
    /// Turns on the toggle for the selected option, opens the device panel, or saves. The indices
    /// for numeric fields and the title have no select action. No toggle is turned off here.
    /// </summary>
    private void ValueSelectAction()
    {
        switch (_nSelectIndex)
        {
            case 4:
                _deviceToggles[0].isOn = true;
                break;
            case 5:
                _deviceToggles[1].isOn = true;
                break;
            case 6:
                _targetToggles[0].isOn = true;
                break;
            case 7:
                _targetToggles[1].isOn = true;
                break;
            case 8:
                _targetToggles[2].isOn = true;
                break;
            case 10:
                _etcToggles[0].isOn = true;
                break;
            case 11:
                _etcToggles[1].isOn = true;
                break;
            case 12:
                OnShowDevice();
                break;
            case 13:
                SaveGameConfig();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Moves the selection one row up; from 0 it wraps to 13, the save button.
    /// </summary>
    private void UpAction() 
    {
        _nSelectIndex--;
        if (_nSelectIndex < 0)
        {
            _nSelectIndex = 13;
        }
        SelectAction();
    }

    /// <summary>
    /// Moves the selection one row down; from 13 it wraps back to 0, the title.
    /// </summary>
    private void DownAction()
    {
        _nSelectIndex++;
        if (_nSelectIndex > 13)
        {
            _nSelectIndex = 0;
        }
        SelectAction();
    }

    private void LeftAction() 
    {
        ValueAction(false);
    }

    private void RightAction()
    {
        ValueAction(true);
    }

    /// <summary>
    /// Fills the controls from the shared settings JSON. The stored penalty is divided by 1000 for
    /// display, so 250 shows as "0.250". dshow, tshow and dt are used directly as toggle positions,
    /// so a value outside the toggle array throws. Setting the slider also applies the volume
    /// through OnVolChange. The jObject field is cleared at the end, so it only refers to the
    /// settings while this method runs.
    /// </summary>
    private void SetConfig()
    {
        jObject = Singleton<SettingPage>.Instance.jObject;
        _inputFields[0].text = jObject["playTimeSec"].ToString();
        _inputFields[1].text = string.Format("{0:F3}", float.Parse(jObject["penalty"].ToString()) * 0.001);
        _inputFields[2].text = jObject["loop"].ToString();
        int _n = int.Parse(jObject["dshow"].ToString());
        _deviceToggles[_n].isOn = true;
        _n = int.Parse(jObject["tshow"].ToString());
        _targetToggles[_n].isOn = true;
        _n = int.Parse(jObject["dt"].ToString());
        _etcToggles[_n].isOn = true;
        _nVol = int.Parse(jObject["vol"].ToString());
        _sliderVol.value = _nVol;
        jObject = null;
    }

    /// <summary>
    /// Writes the controls back to the shared JSON, saves, and closes both this panel and the
    /// settings page. The penalty is converted back by multiplying by 1000 and rounding, so "0.250"
    /// is stored as "250". Play time and loop are stored as the raw field text. For each toggle
    /// group, the first toggle that is on gives the stored position; if none is on, the previous
    /// value is kept.
    /// </summary>
    public void SaveGameConfig()
    {
        Singleton<SettingPage>.Instance.jObject["playTimeSec"] = _inputFields[0].text;
        Singleton<SettingPage>.Instance.jObject["penalty"] = Mathf.RoundToInt(float.Parse(_inputFields[1].text) * 1000).ToString();
        Singleton<SettingPage>.Instance.jObject["loop"] = _inputFields[2].text;
        for(int n = 0; n < _deviceToggles.Length; ++n) 
        {
            if (_deviceToggles[n].isOn) 
            {
                Singleton<SettingPage>.Instance.jObject["dshow"] = n;
                break;
            }
        }
        for (int n = 0; n < _targetToggles.Length; ++n)
        {
            if (_targetToggles[n].isOn)
            {
                Singleton<SettingPage>.Instance.jObject["tshow"] = n;
                break;
            }
        }
        for (int n = 0; n < _etcToggles.Length; ++n)
        {
            if (_etcToggles[n].isOn)
            {
                Singleton<SettingPage>.Instance.jObject["dt"] = n;
                break;
            }
        }
        Singleton<SettingPage>.Instance.jObject["vol"] = _sliderVol.value;
        Singleton<SettingPage>.Instance.Save();
        Close();
        Singleton<SettingPage>.Instance.Close();
    }

    /// <summary>
    /// Returns the result code, which this class only ever sets to 0.
    /// </summary>
    public int Proc()
    {
        return _nRet;
    }
}
