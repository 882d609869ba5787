/*
 * Drives a player-name entry screen made of a cube that picks a random call-sign name, a
 * twelve-key phone-style keypad, and a row of two or three buttons. Input arrives either as
 * touches, resolved to the UI object under the point, or as the keys S, M, U, D, L and R, which
 * move a focus among three groups (cube 0, keypad 1, buttons 2) and act on the focused item. Typed
 * characters are built in stringBuilder and pushed into the input field, whose change listener
 * copies the text back and highlights the last character. The outcome lands in m_nRet, which Proc
 * reports.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class ShooterReadyPage : Singleton<ShooterReadyPage>
{
    // Setting Object
    GameObject _objShooterReadyPanel = null;

    GameObject _objTwoBtn, _objThreeBtn;
    
    /// <summary>
    /// m_nRet is 0 while waiting, 1 once a name is set, 2 for leaving with two buttons, home or the
    /// timer, and 3 for back with three buttons.
    /// </summary>
    int m_nRet;

    /// <summary>
    /// bIsThree stays false until the first Close that finds selection images, so the first showing
    /// uses two buttons and later ones use three.
    /// </summary>
    bool bIsThree;
    /// <summary>
    /// nSelectIndex indexes _objSelectImages: 0 to 1 with two buttons, 0 to 2 with three.
    /// </summary>
    int nSelectIndex;
    GameObject[] _objSelectImages;

    // USER input keypad define
    float[] x = null, y = null;
    GameObject _objSelectDialKey = null;
    RectTransform m_rectTransSelectDialKey;
    GameObject _objCubeImage;
    Animator m_aniCube;
    bool bIsDialKeyPosition;
    Text verText;
    Text InputUserText;
    /// <summary>
    /// Characters in key order; each key owns a contiguous run picked by the offsets in
    /// ChangeKeyIndex, and index 37 is the space.
    /// </summary>
    private string[] chars = {	"1","A","B","C","2","D","E","F","3","G","H","I","4","J","K","L",
								"5","M","N","O","6","P","Q","R","S","7","T","U","V","8","W","X",
								"Y","Z","9",".","0"," ",
							 };

    /// <summary>
    /// Twenty-six names, matching the exclusive upper bound 26 of Random.Range in RandomUserName.
    /// </summary>
    private string[] randomName = { "ALPHA", "BRAVO", "CHARLIE", "DELTA", "ECHO", "FOXTROT", "GOLF", "HOTEL",
        "INDIA", "JULIET", "KILO", "LIMA", "MIKE", "NOVEMBER", "OSCAR", "PAPA", "QUEBEC", "ROMEO", "SIERRA",
        "TANGO", "UNIFORM", "VICTOR", "WHISKEY", "X-RAY", "YANKEE", "ZULU" };

    string strUserName;

    /// <summary>
    /// Rich-text tags wrapped around the last typed character in the display text and stripped
    /// again from the saved name.
    /// </summary>
    private string[] lastTextColor = {"<color=#BFFF55>","</color>"};

    private StringBuilder stringBuilder = new StringBuilder();
    /// <summary>
    /// nDialKeyIndex is the focused key 0 to 11, nClickCharIndex counts repeated presses on it,
    /// nLastDialKeyIndex is the key pressed last (-1 after a move or commit, so the next press
    /// starts a new character), and nGroupIndex is the focused group.
    /// </summary>
    int nClickCharIndex, nDialKeyIndex, nGroupIndex, nLastDialKeyIndex;
    /// <summary>
    /// When isChangeChar is set, the last character is removed first, so repeated presses of one
    /// key cycle that character in place instead of adding new ones.
    /// </summary>
    void ChangeKeyIndex(bool isChangeChar)
    {
        int nChangeCharIndex = 0;

        switch (nDialKeyIndex)
        {
            // '1'
            case 0:
                if (isChangeChar)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Remove(stringBuilder.Length - 1, 1);
                    }
                }
                nChangeCharIndex = 0;
                stringBuilder.Append(chars[nChangeCharIndex]);
                break;
            case 1: case 2: case 3: case 4: case 5: case 6:
                if (isChangeChar)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Remove(stringBuilder.Length - 1, 1);
                    }
                }
                // Keys 1 to 6 own four characters each from index 1: key 1 gives chars 1 to 4, and
                // key 6 starts at 21 and reaches 25 because ClickKeyNumber lets nClickCharIndex
                // reach 4.
                nChangeCharIndex = (((nDialKeyIndex - 1) * 4) + 1) + nClickCharIndex;
                stringBuilder.Append(chars[nChangeCharIndex]);
                break;
            case 7: case 8:
                if (isChangeChar)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Remove(stringBuilder.Length - 1, 1);
                    }
                }
                // Keys 7 and 8 start one index further along: key 7 gives 26 to 29, and key 8
                // gives 30 to 34 over five presses.
                nChangeCharIndex = (((nDialKeyIndex - 1) * 4) + 2) + nClickCharIndex;
                stringBuilder.Append(chars[nChangeCharIndex]);
                break;
            // back
            case 9:
                // Key 9 deletes the last character and ignores isChangeChar.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
                break;
            case 10:
                if (isChangeChar)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Remove(stringBuilder.Length - 1, 1);
                    }
                }
                // Key 10 starts at index 35 and alternates between 35 and 36.
                nChangeCharIndex = (((nDialKeyIndex-2) * 4) + 3) + nClickCharIndex;
                stringBuilder.Append(chars[nChangeCharIndex]);
                break;
            // space
            case 11:
                // A space is only appended after at least one character, so the name cannot start
                // with one.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(chars[37]);
                }
                break;
        }
        // Keeps the name to eight characters by dropping the ninth; each call adds at most one
        // character.
        if(stringBuilder.Length > 8)
        {
            stringBuilder.Remove(8, 1);
        }

        // Setting the field text fires OnInputChange, which reloads stringBuilder from it and
        // redraws the highlighted display text.
        m_inputfieldUserName.text = stringBuilder.ToString();
    }

    void SelectKeyPosition()
    {
        x = new float[3];
        x[0] = -245.500f; x[1] = 4.536f; x[2] = 246.564f;

        y = new float[4];
        y[0] = 252.084f; y[1] = 12.000f; y[2] = -228.084f; y[3] = -468.168f;
        // Scale for the focused key; SelectDialKey resets every other key to one.
        scales = new Vector3(1.1f, 1.1f, 1.1f);
        // Offset given to the display text while a character is highlighted; the S key moves it
        // back to zero.
        _v3InputKeyName = new Vector3(90f,0,0);
    }

    void SelectDialKey()
    {
        _objSelectDialKey.SetActive(false);
        // Keys form four rows of three, so key 10 is row 3, column 1 and is placed at x[1], y[3].
        // The local names are swapped relative to the fields: x holds the row and y the column.
        int x = nDialKeyIndex / 3;
        int y = nDialKeyIndex % 3;
        _objSelectDialKey.transform.localPosition = new Vector3(this.x[y], this.y[x]);
		// 키패드 스케일 보장
        for(int i=0; i<m_transKeys.Length; i++)
        {
            if(i == nDialKeyIndex)
            {
                m_transKeys[i].transform.localScale = scales;
            }
            else
            {
                m_transKeys[i].transform.localScale = Vector3.one;
            }
        }
        _objSelectDialKey.SetActive(true);
    }

    void ClickKeyNumber()
    {
        bool bIsChangeChar;
        // 틀린 숫자를 누른후 작성 시 char 초기화 후 누른감지
        if (nLastDialKeyIndex != nDialKeyIndex)
        {
            // A key different from the last one starts a new character at its first option and
            // moves the highlight there.
            nLastDialKeyIndex = nDialKeyIndex;
            nClickCharIndex = 0;
            bIsChangeChar = false;
            SelectDialKey();
        }
        else
        {
            // Pressing the same key again advances to its next option, replacing the character
            // just typed.
            nClickCharIndex++;
            bIsChangeChar = true;
        }

        switch (nDialKeyIndex)
        {
            // '1'
            case 0:
                // Key 0 has a single character, so the index is held at 0.
                if (nClickCharIndex > 0)
                {
                    nClickCharIndex = 0;
                }
                ChangeKeyIndex(bIsChangeChar);
                break;
            case 1: case 2: case 3: case 4: case 5: case 7:
                // The wrap limits match the run lengths in ChangeKeyIndex: four options for keys 1
                // to 5 and 7, five for keys 6 and 8, and two for key 10.
                if (nClickCharIndex > 3)
                {
                    nClickCharIndex = 0;
                }
                ChangeKeyIndex(bIsChangeChar);
                break;
            case 6: case 8:
                if (nClickCharIndex > 4)
                {
                    nClickCharIndex = 0;
                }
                ChangeKeyIndex(bIsChangeChar);
                break;
            // back
            case 9:
                ChangeKeyIndex(bIsChangeChar);
                break;
            case 10:
                if (nClickCharIndex > 1)
                {
                    nClickCharIndex = 0;
                }
                ChangeKeyIndex(bIsChangeChar);
                break;
            // space
            case 11:
                ChangeKeyIndex(bIsChangeChar);
                break;
        }
        return;
    }

    /// <summary>
    /// Moves focus one group forward when up is true or back otherwise, wrapping between 0 and 2.
    /// </summary>
    void GroupIndexSelect(bool up)
    {
        if (up)
        {
            nGroupIndex++;
            if (nGroupIndex > 2)
            {
                nGroupIndex = 0;
            }
            if(nGroupIndex == 1)
            {
                // Entering the keypad from the cube lands on the top-left key.
                nDialKeyIndex = 0;
                SelectDialKey();
            }
            else if(nGroupIndex == 2)
            {
                // Entering the buttons from the bottom row keeps the column, so keys 9, 10 and 11
                // map to buttons 0, 1 and 2; with two buttons, 2 is clamped to 1.
                nSelectIndex = nDialKeyIndex - 9;
                if (!bIsThree)
                {
                    if (nSelectIndex > 0)
                    {
                        nSelectIndex = 1;
                    }
                }
            }
        }
        else
        {
            nGroupIndex--;
            if (nGroupIndex < 0)
            {
                nGroupIndex = 2;
            }
            if(nGroupIndex == 1)
            {
                // Coming back from the buttons, the focus goes to the bottom-row key above the
                // selected button, so button 1 gives key 10.
                nDialKeyIndex = 9 + nSelectIndex;
                SelectDialKey();
            }
        }
        // Redraws the highlight for the new group.
        GroupIndexSelect();
    }

    /// <summary>
    /// Hides all three highlights and then shows only the one for the focused group.
    /// </summary>
    void GroupIndexSelect()
    {
        GroupUnSelect();
        switch (nGroupIndex)
        {
            case 0:
                _objCubeImage.SetActive(true); break;
            case 1:
                _objSelectDialKey.SetActive(true); break;
            case 2:
                // _objSelectImages must already be built by SetGameObjectSelectImage, as StartShow
                // does.
                _objSelectImages[nSelectIndex].SetActive(true); break;
        }
    }

    void GroupUnSelect()
    {
        _objCubeImage.SetActive(false);
        _objSelectDialKey.SetActive(false);
        AllUnSelectImage();
    }

    /// <summary>
    /// Plays the cube animation and replaces the whole name with a random entry; the field update
    /// then runs OnInputChange.
    /// </summary>
    void RandomUserName()
    {
        m_aniCube.Play("CubeAction",0);
        int randRange = UnityEngine.Random.Range(0,26);
        stringBuilder.Clear();
        stringBuilder.Append(randomName[randRange]);
        m_inputfieldUserName.text = stringBuilder.ToString();
    }

    /// <summary>
    /// userInput, btn 설정, shooter
    /// </summary>        
    public void StartA()
    {
        // Must run before StartShow, since it looks up the panel objects, keypad images and input
        // field by name.
        _objShooterReadyPanel = GameObject.Find("ShooterPanel");
        _objTwoBtn = _objShooterReadyPanel.transform.Find("TwoBtn").gameObject;
        _objThreeBtn = _objShooterReadyPanel.transform.Find("ThreeBtn").gameObject;

        _objSelectDialKey = _objShooterReadyPanel.transform.Find("Select Key Image").gameObject;
        m_rectTransSelectDialKey = _objSelectDialKey.transform as RectTransform;

        m_aniCube = _objShooterReadyPanel.transform.Find("Cube Image").GetComponent<Animator>();
        _objCubeImage = m_aniCube.transform.Find("Cube Select Image").gameObject;

        m_inputfieldUserName = _objShooterReadyPanel.transform.Find("User InputField").GetComponent<InputField>();
        // SelectDialKey scales entry nDialKeyIndex of this array, so the hierarchy order of the
        // images must match the key indices.
        m_transKeys = _objShooterReadyPanel.transform.Find("Key GameObject").GetComponentsInChildren<Image>();

        InputUserText = m_inputfieldUserName.transform.Find("Dummy Text").GetComponent<Text>();

        verText = GameObject.Find("Ver Text").GetComponent<Text>();
        verText.text = string.Format("VER : {0}(MASTER)", Application.version);

        m_nRet = 0;
        _objSelectDialKey.SetActive(false);
        SelectKeyPosition();

        // Every text change, whether typed or set from code, goes through OnInputChange.
        m_inputfieldUserName.onValueChanged.AddListener(OnInputChange);

        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, finishing an edit in the field also confirms the name.
            m_inputfieldUserName.onEndEdit.AddListener(OnInputEnd);
        }
    }

    private void OnInputChange(string arg0)
    {
        // Keeps stringBuilder equal to the field text, so keypad edits continue from what was
        // typed directly.
        stringBuilder.Clear();
        stringBuilder.Append(arg0);
        if(stringBuilder.Length > 0)
        {
            int stringLengthInt = stringBuilder.Length - 1;
            // Wraps the last character in the color tags, so AB is shown as A followed by a tagged
            // B.
            string strLastKeyword = string.Format("{0}{1}{2}", lastTextColor[0], stringBuilder[stringLengthInt].ToString(), lastTextColor[1]);
            InputUserText.text = string.Format("{0}{1}", stringBuilder.ToString().Substring(0, stringLengthInt), strLastKeyword);
            InputUserText.transform.localPosition = _v3InputKeyName;
        }
        else
        {
            InputUserText.text = "";
        }
        // A newline in the input counts as confirming the name, with the newline removed.
        if (arg0.Contains("\n"))
        {
            arg0 = arg0.Replace("\n", "");
            OnInputEnd(arg0);
        }
    }

    private void OnInputName(string arg0)
    {
        arg0 = arg0.Replace("\n", "");
        OnInputEnd(arg0);
    }

    /// <summary>
    /// Ignored once m_nRet is 2, so a name cannot overwrite a leave request; otherwise the name is
    /// stored and m_nRet becomes 1.
    /// </summary>
    private void OnInputEnd(string name)
    {
        if (m_nRet == 2)
            return;
        OnSetUserName(name);
        m_nRet = 1;
    }

    private void OnSetUserName(string name)
    {
        // Nothing is stored while the panel is inactive in the hierarchy.
        if(_objShooterReadyPanel.activeInHierarchy)
        {
            if (name != null && !name.Equals("") && name.Length > 0)
            {
                // Color tags are stripped from the name; an empty or null name becomes GUEST.
                name = name.Replace(lastTextColor[0], "");
                name = name.Replace(lastTextColor[1], "");
                PlayerData.strName = name;
            }
            else
            {
                PlayerData.strName = "GUEST";
            }
            print(PlayerData.strName);
        }
    }

    public void SetActive(bool bIsActive)
    {
        _objShooterReadyPanel.SetActive(bIsActive);
    }

    /// <summary>
    /// Takes over the touch and key callbacks and resets m_nRet, clearing any earlier result.
    /// </summary>
    public void StartShow()
    {
        Singleton<ShotPage>.Instance.AllClear(true);
        Singleton<SensorData>.Instance.OnCallbackTouchEnded(OnTouchEnded);
        Singleton<SwitchData>.Instance.OnCallbackKeyEnded(OnKeyEnded);
        m_nRet = 0;
        
        if (!bIsThree)
        {
            _objTwoBtn.SetActive(true);
            _objThreeBtn.SetActive(false);
            // Two-button mode also starts with a random name.
            SetGameObjectSelectImage(2);
            RandomUserName();
        }
        else
        {
            _objThreeBtn.SetActive(true);
            _objTwoBtn.SetActive(false);
            _objSelectImages = null;
            SetGameObjectSelectImage(3);
        }
        // With PlayerData._bIsPlay set, focus starts on button 1; otherwise it starts on key 4.
        // Setting nLastDialKeyIndex to -1 makes the first key press start a new character.
        if (PlayerData._bIsPlay)
        {
            nSelectIndex = 1;
            nGroupIndex = 2;
            nClickCharIndex = 0;
            nDialKeyIndex = 1;
            nLastDialKeyIndex = -1;
            GroupIndexSelect();
        }
        else
        {
            nSelectIndex = 0;
            nGroupIndex = 1;
            nClickCharIndex = 0;
            nDialKeyIndex = 4;
            nLastDialKeyIndex = -1;
            GroupIndexSelect();
            SelectDialKey();
        }
        SetActive(true);
    }

    public void Close()
    {
        Singleton<ShotPage>.Instance.AllClear(true);
        // From here on the page uses three buttons; _objSelectImages is null only if StartShow has
        // never run.
        if (_objSelectImages != null)
        {
            AllUnSelectImage();
            if (!bIsThree)
                bIsThree = true;
        }
        SetActive(false);
    }

    public bool GetActive()
    {
        return _objShooterReadyPanel.activeSelf;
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

    private void ShootChecker(Vector3 vector3, bool show)
    {
        // The touch count is incremented first, so the _nTouchCount-1 passed to HideShot is this
        // touch's index.
        PlayerData._nTouchCount++;
        // Touches act on the 2D object under the point, matched by substrings of its name in this
        // order.
        var obj = GPUtils.GetCilckGameObject2D(vector3, Camera.main);

        if (obj != null)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            if (obj.name.Contains("Cube"))
            {
                nGroupIndex = 0;
                GroupIndexSelect();
                RandomUserName();
                Singleton<ShotPage>.Instance.HideShot(PlayerData._nTouchCount-1);
            }
            else if (obj.name.Contains("Select Key"))
            {
                nGroupIndex = 1;
                GroupIndexSelect();
                // Key objects carry the key number as the third word, counting from 1, so Select
                // Key 5 gives index 4.
                nDialKeyIndex = int.Parse(obj.name.Split(' ')[2])-1;
                ClickKeyNumber();
                Singleton<ShotPage>.Instance.HideShot(PlayerData._nTouchCount-1);
            }
            else if (obj.name.Contains("Back"))
            {
                // Back sets 3 in three-button mode and 2 with two buttons.
                nGroupIndex = 2;
                if (bIsThree)
                {
                    m_nRet = 3;
                }
                else
                {
                    m_nRet = 2;
                }
            }
            else if (obj.name.Contains("Agree"))
            {
                OnInputName(m_inputfieldUserName.text);
            }
            else if(obj.name.Contains("Home"))
            {
                m_nRet = 2;
            }
        } else
        {
            // A touch that hits nothing plays the miss sound.
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
        }

        if (show)
        {
            // The shot mark is drawn only when show is true, after the hit has been handled.
            Singleton<ShotPage>.Instance.CreateShot(false, false, vector3, 0);
        }
    }

    /// <summary>
    /// S activates the focused item, M presses a character key, U and D move between rows or
    /// groups, and L and R move within a keypad row or among the buttons.
    /// </summary>
    public void OnKeyEnded(string _skey)
    {
        if (_skey.CompareTo("S") == 0)
        {
            if (nGroupIndex == 0)
            {
                RandomUserName();
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                return;
            }
            else if (nGroupIndex == 1)
            {
                // Back and space act at once on S; on any other key, S commits the current
                // character.
                if (nDialKeyIndex == 9 || nDialKeyIndex == 11)
                {
                    ClickKeyNumber();
                }
                else
                {
                    // Reset so the next press of the same key starts a new character instead of
                    // cycling.
                    nLastDialKeyIndex = -1;
                    bIsSKeyChange = true;
                    // Setting the field text still fires OnInputChange; the display text is then
                    // rewritten without highlight tags and moved back to zero.
                    m_inputfieldUserName.text = stringBuilder.ToString();
                    InputUserText.text = stringBuilder.ToString();
                    InputUserText.transform.localPosition = Vector3.zero;
                    bIsSKeyChange = false;
                }
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                return;
            }
            else if (nGroupIndex == 2)
            {
                // With three buttons, 0 is back (3), 1 confirms and 2 is home (2); with two, 0
                // leaves (2) and 1 confirms.
                if (bIsThree)
                {
                    if (nSelectIndex == 0)
                    {
                        m_nRet = 3;
                    }
                    else if (nSelectIndex == 1)
                    {
                        OnInputName(m_inputfieldUserName.text);
                    }
                    else if (nSelectIndex == 2)
                    {
                        m_nRet = 2;
                    }
                }
                else
                {
                    if (nSelectIndex == 0)
                    {
                        m_nRet = 2;
                    }
                    else if (nSelectIndex == 1)
                    {
                        OnInputName(m_inputfieldUserName.text);
                    }
                }
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                return;
            }
        }
        else if (_skey.CompareTo("M") == 0)
        {
            if (nGroupIndex == 1)
            {
                // M ignores back (9) and space (11), which only S triggers.
                if (nDialKeyIndex < 9 || nDialKeyIndex == 10)
                {
                    ClickKeyNumber();
                    SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
                }
            }
            return;
        }
        else if (_skey.CompareTo("U") == 0)
        {
            if (nGroupIndex == 1)
            {
                // From the top row, U leaves the keypad for the cube group.
                if (nDialKeyIndex == 0 || nDialKeyIndex == 1 || nDialKeyIndex == 2)
                {
                    GroupIndexSelect(false);
                }
                else
                {
                    // Otherwise focus moves up one row, so key 7 goes to key 4.
                    nDialKeyIndex = nDialKeyIndex - 3;
                    nLastDialKeyIndex = -1;
                    SelectDialKey();
                }
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
                return;
            }
            else
            {
                GroupIndexSelect(false);
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
                return;
            }        
        }
        else if (_skey.CompareTo("D") == 0)
        {
            if (nGroupIndex == 1)
            {
                // From the bottom row, D moves on to the buttons.
                if (nDialKeyIndex == 9 || nDialKeyIndex == 10 || nDialKeyIndex == 11)
                {
                    GroupIndexSelect(true);
                }
                else
                {
                    nDialKeyIndex = nDialKeyIndex + 3;
                    nLastDialKeyIndex = -1;
                    SelectDialKey();
                }
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
                return;
            }
            else
            {
                GroupIndexSelect(true);
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
                return;
            }
        }
        else if (_skey.CompareTo("L") == 0)
        {
            if (nGroupIndex == 1)
            {
                // L wraps within the row: from key 3 the decrement gives 2 in the row above, so 3
                // is added back to reach 5. From key 0, -1 becomes 2 and NextSection stays 0, so
                // no correction is applied.
                int NowSection = nDialKeyIndex % 3;
                // 이전 위치

                nDialKeyIndex--;
                int NextSection = 0;
                if (nDialKeyIndex < 0)
                {
                    nDialKeyIndex = 2;
                }
                else
                {
                    NextSection = nDialKeyIndex % 3;
                }

                // Back 조건
                if (NowSection == 0 && NextSection == 2)
                {
                    nDialKeyIndex += 3;
                }

                nLastDialKeyIndex = -1;
                SelectDialKey();
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
            }
            else if (nGroupIndex == 2)
            {
                // In the button group, L and R cycle nSelectIndex.
                SelectButton(false);
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
                return;
            }
        }
        else if (_skey.CompareTo("R") == 0)
        {
            if (nGroupIndex == 1)
            {
                // R wraps the same way: key 11 becomes 12, which is column 0, so 3 is subtracted
                // to reach 9.
                int NowSection = nDialKeyIndex % 3;
                // 이전 위치
                nDialKeyIndex++;
                int NextSection = 0;

                NextSection = nDialKeyIndex % 3;

                // Back 조건
                if (NowSection == 2 && NextSection == 0)
                {
                    nDialKeyIndex -= 3;
                }
                nLastDialKeyIndex = -1;
                SelectDialKey();
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
                return;
            }
            else if (nGroupIndex == 2)
            {
                SelectButton(true);
                SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
                return;
            }
        }
    }
    
    public void OnKeypadBegan(string keys)
    {
    }

    /// <summary>
    /// Requires _objSelectImages to be built.
    /// </summary>
    void AllUnSelectImage()
    {
        for (int i = 0; i < _objSelectImages.Length; i++)
        {
            _objSelectImages[i].SetActive(false);
        }
    }

    /// <summary>
    /// Each button's first child is its selection highlight; only counts 2 and 3 build the array.
    /// </summary>
    void SetGameObjectSelectImage(int count)
    {
        if(count == 2)
        {
            _objSelectImages = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                _objSelectImages[i] = _objTwoBtn.transform.GetChild(i).GetChild(0).gameObject;
            }
            return;
        }
        else if(count == 3)
        {
            _objSelectImages = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                _objSelectImages[i] = _objThreeBtn.transform.GetChild(i).GetChild(0).gameObject;
            }
        }
    }

    /// <summary>
    /// Wraps within 0 to 1 or 0 to 2 depending on bIsThree, then shows only the new highlight.
    /// </summary>
    void SelectButton(bool up)
    {
        AllUnSelectImage();
        if (up)
        {
            nSelectIndex++;
            if (bIsThree)
            {
                if(nSelectIndex > 2)
                {
                    nSelectIndex = 0;
                }
            }
            else
            {
                if(nSelectIndex > 1)
                {
                    nSelectIndex = 0;
                }
            }
        }
        else
        {
            nSelectIndex--;
            if (bIsThree)
            {
                if(nSelectIndex < 0)
                {
                    nSelectIndex = 2;
                }
            }
            else
            {
                if(nSelectIndex < 0)
                {
                    nSelectIndex = 1;
                }
            }
        }
        _objSelectImages[nSelectIndex].SetActive(true);
    }

    /// <summary>
    /// Returns the result code described at m_nRet.
    /// </summary>
    public int Proc()
    {
        return m_nRet;
    }

    private Vector3 _v3InputKeyName;
    private Vector3 scales;
    Coroutine CoTimer;

    /// <summary>
    /// Stops any running countdown first, so only one exists at a time.
    /// </summary>
    void StartTimer(float sec)
    {
        if (CoTimer != null)
        {
            StopCoroutine(CoTimer);
        }

        CoTimer = StartCoroutine(Timer(sec));
    }

    void StopTimer()
    {
        if (CoTimer != null)
        {
            StopCoroutine(CoTimer);
        }
    }

    /// <summary>
    /// Adds each frame's time; after sec seconds m_nRet becomes 2, the same code as home.
    /// </summary>
    IEnumerator Timer(float sec)
    {
        var t = 0f;

        while (t < sec)
        {
            t += Time.deltaTime;
            yield return null;
        }

        m_nRet = 2;
    }

    bool bIsSKeyChange = false;
    InputField m_inputfieldUserName;
    /// <summary>
    /// Key images, replaced in StartA by a lookup under the key container.
    /// </summary>
    public Image[] m_transKeys;
}
