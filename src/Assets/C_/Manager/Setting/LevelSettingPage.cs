/*
 * Runs the level-settings panel, which lists 30 level rows built from a prefab and filled from the
 * nLevelPoint array in the shared settings JSON. Selection index 0 is the page title, 1 to 30 are
 * the rows (row = index - 1), and 31 is the save button. Touches are hit-tested and decoded from
 * object names, and keys move the selection or change the selected row's value. Saving copies
 * every row's value back into nLevelPoint before SettingPage saves.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class LevelSettingPage : Singleton<LevelSettingPage>
{
    private GameObject _objLevelSettingPanel;
    private int _nRet = 0;

    private GameObject _objLevelBody;
    private string[] subParents = new string[] { "Level Title Text","Game Title Text" };

    private Transform _prefabRoot;
    public PrefabSettingLevelData[] prefabSettingLevelDatas;
    private int _nSelectIndex = 0;
    private Vector3 _vectorTop;
    private Vector3 _vectorBottom;

    /// <summary>
    /// Must run once after SettingPage has loaded its JSON, because row setup reads nLevelPoint; it
    /// builds the 30 rows and then hides the panel.
    /// </summary>
    public void StartA()
    {
        _nRet = 0;
        _objLevelSettingPanel = GameObject.Find("LevelSettingPanel");
        _objLevelBody = _objLevelSettingPanel.transform.Find("Scroll View/Viewport/Level Content").gameObject;
        prefabSettingLevelDatas = new PrefabSettingLevelData[30];

        LevelUISetup();
        
        Close();
    }

    /// <summary>
    /// Instantiates 30 rows under the scroll content. Each row's value is nLevelPoint[n], and its
    /// range starts at the previous entry. Example: entries 300 and 400 at positions 2 and 3 give
    /// row 3 the range (300, 400). Row 0 starts from 0, and row 29 passes its own value first
    /// followed by 0. nLevelPoint needs at least 30 entries. The two scroll positions recorded here
    /// are used by SelectUpdate.
    /// </summary>
    private void LevelUISetup()
    {
        GameObject obj = Resources.Load("Prefab/Level Prefab") as GameObject;
        _prefabRoot = _objLevelBody.transform;
        _vectorTop = new Vector3(_prefabRoot.localPosition.x, 0);
        _vectorBottom = new Vector3(_prefabRoot.localPosition.x, 1300f);
        for (int n = 0; n < 30; ++n)
        {
            PrefabSettingLevelData prefabData = GameObject.Instantiate(obj, _prefabRoot).AddComponent<PrefabSettingLevelData>();
            int _nToValue = int.Parse(Singleton<SettingPage>.Instance.jObject["nLevelPoint"][n].ToString());
            prefabData.SetName(n, _nToValue, 1);
            int _nFormValue = 0;
            if (n == 0)
            {
                prefabData.SetRange(_nFormValue, _nToValue);
            }
            else if (n == 29)
            {
                prefabData.SetRange(_nToValue, _nFormValue);
            }
            else
            {
                _nFormValue = int.Parse(Singleton<SettingPage>.Instance.jObject["nLevelPoint"][n - 1].ToString());
                prefabData.SetRange(_nFormValue, _nToValue);
            }
            prefabSettingLevelDatas[n] = prefabData;
        }
    }

    public int GetLevelData(int _nIndex) 
    {
        return prefabSettingLevelDatas[_nIndex].GetValue();
    }

    /// <summary>
    /// Resets the selection to the title and clears all highlights, without highlighting the title
    /// again.
    /// </summary>
    public void SettingUpdate() 
    {
        _nSelectIndex = 0;
        AllDeselect();
    }

    private void AllDeselect()
    {
        Singleton<SettingPage>.Instance.SelectTitle(1, false);
        Singleton<SettingPage>.Instance.SelectSaveButton(false);
        for (int _n = 0; _n < prefabSettingLevelDatas.Length; ++_n)
        {
            prefabSettingLevelDatas[_n].Select(false);
        }
    }

    /// <summary>
    /// Clears all highlights, then highlights the title, a row or the save button. Rows 1 and 15
    /// scroll the content to the top, and rows 16 and 30 scroll it to the bottom; other rows leave
    /// the scroll position unchanged.
    /// </summary>
    private void SelectUpdate()
    {
        AllDeselect();
        if (_nSelectIndex == 0) 
        {
            Singleton<SettingPage>.Instance.SelectTitle(1, true);
        }
        else if (_nSelectIndex < 31) 
        {
            if (_nSelectIndex == 1 || _nSelectIndex == 15)
                _prefabRoot.localPosition = _vectorTop;
            else if (_nSelectIndex == 16 || _nSelectIndex == 30) 
                _prefabRoot.localPosition = _vectorBottom;

            prefabSettingLevelDatas[_nSelectIndex - 1].Select(true);
        }
        else 
        {
            Singleton<SettingPage>.Instance.SelectSaveButton(true);
        }
    }
    
    /// <summary>
    /// Copies all 30 row values into nLevelPoint, saves, and closes this panel and the settings
    /// page.
    /// </summary>
    public void SaveLevelConfig()
    {
        for (int _n = 0; _n < prefabSettingLevelDatas.Length; ++_n)
        {
            int nV = prefabSettingLevelDatas[_n].GetValue();
            Singleton<SettingPage>.Instance.jObject["nLevelPoint"][_n] = nV;
        }
        Singleton<SettingPage>.Instance.Save();
        Close();
        Singleton<SettingPage>.Instance.Close();
    }

    public void RangeUpdate(int v) 
    {
        prefabSettingLevelDatas[v].SetRangeUpdate();
    }

    /// <summary>
    /// On the title, this switches to the game settings page; on a row, it raises that row's value;
    /// on the save button, it does nothing.
    /// </summary>
    private void UpValueUpdate()
    {
        if (_nSelectIndex == 0)
        {
            Close();
            Singleton<SettingPage>.Instance.ChangePage(0);
            Singleton<GameSettingPage>.Instance.StartShow();
        }
        else if (_nSelectIndex < 31)
        {
            prefabSettingLevelDatas[_nSelectIndex - 1].UpValue();
        }
    }

    private void DownValueUpdate()
    {
        if (_nSelectIndex == 0)
        {
            Close();
            Singleton<SettingPage>.Instance.ChangePage(0);
            Singleton<GameSettingPage>.Instance.StartShow();
        }
        else if (_nSelectIndex < 31)
        {
            prefabSettingLevelDatas[_nSelectIndex - 1].DownValue();
        }
    }

    /// <summary>
    /// Moves the selection down the list, wrapping from 31 back to 0; it is bound to the D key.
    /// </summary>
    private void UpSelectUpdate()
    {
        _nSelectIndex++;
        if (_nSelectIndex > 31)
        {
            _nSelectIndex = 0;
        }
        SelectUpdate();
    }

    /// <summary>
    /// Moves the selection up the list, wrapping from 0 to 31; it is bound to the U key.
    /// </summary>
    private void DownSelectUpdate()
    {
        _nSelectIndex--;
        if (_nSelectIndex < 0)
        {
            _nSelectIndex = 31;
        }
        SelectUpdate();
    }

    private void ValueUpdate(UnityEngine.UI.Text text, int n) 
    {
        text.text = n.ToString();
    }

    /// <summary>
    /// Mode 0 shows rows 0 to 17 and hides the rest; mode 1 hides rows 0 to 11 and shows the rest.
    /// Any other mode changes nothing.
    /// </summary>
    private void HideLevelPrefab(int _n)
    {
        if (_n == 0) 
        {
            for (int i = 0; i < prefabSettingLevelDatas.Length; ++i)
            {
                if (i < 18)
                {
                    prefabSettingLevelDatas[i].SetActive(true);
                }
                else 
                {
                    prefabSettingLevelDatas[i].SetActive(false);
                }

            }
        }
        else if (_n == 1) 
        {
            for (int i = 0; i < prefabSettingLevelDatas.Length; ++i)
            {
                if (i < 12)
                {
                    prefabSettingLevelDatas[i].SetActive(false);
                }
                else 
                {
                    prefabSettingLevelDatas[i].SetActive(true);
                }
                
            }
        }
    }

    /// <summary>
    /// Opens the panel with the title selected and registers this page's touch and key handlers
    /// with the input singletons.
    /// </summary>
    public void StartShow()
    {
        _nRet = 0;
        AllDeselect();
        _nSelectIndex = 0;
        SetActive(true);
        Singleton<SettingPage>.Instance.SelectTitle(1, true);

        Singleton<SensorData>.Instance.OnCallbackTouchEnded(OnTouchEnded);
        Singleton<SwitchData>.Instance.OnCallbackKeyEnded(OnKeyEnded);
    }

    public void SetActive(bool bIsActive)
    {
        _objLevelSettingPanel.SetActive(bIsActive);
    }

    public bool GetActive()
    {
        return _objLevelSettingPanel.activeSelf;
    }

    public void Close()
    {
        SetActive(false);
        Singleton<SettingPage>.Instance.SelectTitle(1, false);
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
    /// Hit-tests the touch. Titles and the save image are matched by name, and any other hit is
    /// decoded from its name, split on spaces. The fourth word is a zero-based row number and the
    /// third word is "Plus" or "Minus". Example: with "Plus" as the third word and "4" as the
    /// fourth, index 5 is selected and row 4 is raised. A name with fewer words, or a fourth word
    /// that is not a number, throws. The shot marker is drawn last, so the early return on the game
    /// title skips it.
    /// </summary>
    private void ShootChecker(Vector3 vector3, bool show)
    {
        ++PlayerData._nTouchCount;

        GameObject gameObject = GPUtils.GetCilckGameObject2D(vector3, Camera.main);

        if (gameObject != null)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
            if (gameObject.name.Equals(subParents[0]))
            {
                _nSelectIndex = 0;
                SelectUpdate();
            }
            else if (gameObject.name.Equals(subParents[1]))
            {
                _nSelectIndex = 0;
                Close();
                Singleton<SettingPage>.Instance.ChangePage(0);
                Singleton<GameSettingPage>.Instance.StartShow();
                return;
            }
            else if (gameObject.name.Equals("Save Image"))
            {
                SaveLevelConfig();
            }
            else
            {
                Debug.LogError(gameObject.name);
                var p = gameObject.name.Split(' ');
                _nSelectIndex = int.Parse(p[3]) + 1;
                PrefabSettingLevelData prefabSettingLevelData = prefabSettingLevelDatas[_nSelectIndex - 1];
                if (p[2].Equals("Plus"))
                {
                    prefabSettingLevelData.UpValue();
                }
                else if (p[2].Equals("Minus"))
                {
                    prefabSettingLevelData.DownValue();
                }
                SelectUpdate();
            }

        }
        else
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1");
        } 
        if (show)
        {
            Singleton<ShotPage>.Instance.CreateShot(false, false, vector3, 0);
        }
    }

    /// <summary>
    /// "SM" sets the result code that Proc returns to 2. "S" only acts when the save button (index
    /// 31) is selected.
    /// </summary>
    public void OnKeyEnded(string _skey)
    {
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button");
        if (_skey.Equals("SM"))
        {
            _nRet = 2;
        }
        else if (_skey.Equals("U"))
        {
            DownSelectUpdate();
        }
        else if (_skey.Equals("D"))
        {
            UpSelectUpdate();
        }
        else if (_skey.Equals("L"))
        {
            DownValueUpdate();
        }
        else if (_skey.Equals("R"))
        {
            UpValueUpdate();
        }
        else if (_skey.Equals("S"))
        {
            if (_nSelectIndex == 31) 
            {
                SaveLevelConfig();
            }
        }
        else if (_skey.Equals("M"))
        {
            Singleton<SettingPage>.Instance.Cancel();
        }
        
    }


    public int Proc()
    {
        return _nRet;
    }


}
