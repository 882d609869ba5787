/*
 * Runs the name-entry panel. StartA caches the panel, its animator and its input field, and
 * StartShow opens the panel and sends touches and hardware keys here. The caller then polls Proc,
 * which returns 0 while waiting, 1 once a name is stored in PlayerData.strName and 2 when the
 * player backs out. Enter, the Next object and the S key all confirm through SetUserName.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputNamePage : Singleton<InputNamePage>
{
    GameObject _objInputNamePanel;

    /// <summary>
    /// Result read by Proc: 0 pending, 1 confirmed, 2 back.
    /// </summary>
    int _nRet = 0;
    Animator animator;

    InputField inputField;
    TouchScreenKeyboard mobileKeys;

    public void StartA()
    {
        _objInputNamePanel = GameObject.Find("Player Input Panel");
        animator = _objInputNamePanel.transform.Find("Effect Image").GetComponent<Animator>();

        inputField = _objInputNamePanel.transform.Find("Text Root Panel/InputField").GetComponent<InputField>();
        _nRet = 0;

        inputField.onEndEdit.AddListener(OnInputEnd);
    }
    public void SetActive(bool bIsActive)
    {
        _objInputNamePanel.SetActive(bIsActive);

        if (animator != null)
        {
            animator.SetBool("show", bIsActive);
        }
    }

    /// <summary>
    /// The result is reset before showing, so a 1 or 2 left from an earlier showing is not read
    /// again; StartA must have run first.
    /// </summary>
    public void StartShow()
    {
        _nRet = 0;
        SetActive(true);
        ShotPage.Instance.AllClear(true);

        SensorData.Instance.OnCallbackTouchEnded(OnTouchEnded);
        SwitchData.Instance.OnCallbackKeyEnded(OnKeyEnded);

        inputField.Select();
    }

    private void OnInputValue(string arg0)
    {
        Debug.LogError(string.Format("input key : {0}", arg0));
    }

    public void Close()
    {
        SetActive(false);
    }

    /// <summary>
    /// Opens the on-screen keyboard with empty starting text and keeps its handle in mobileKeys.
    /// </summary>
    public void OnInputEvent()
    {
        mobileKeys = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false);
    }

    /// <summary>
    /// onEndEdit also fires when the field loses focus, so the name is stored only when Enter or
    /// Return was pressed in this frame.
    /// </summary>
    public void OnInputEnd(string a)
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            SetUserName();
            _nRet = 1;
        }
    }

    public bool GetActive()
    {
        return _objInputNamePanel.activeSelf;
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
    /// Counts the touch and then checks what was hit: Next confirms, the field object takes focus
    /// again, Back sets 2 and hitting nothing plays the miss sound. The shot effect is drawn
    /// whether or not anything was hit.
    /// </summary>
    void ShootChecker(Vector3 vector3, bool show)
    {
        PlayerData._nTouchCount++;

        GameObject objClicked = GPUtils.GetCilckGameObject2D(vector3, Camera.main);
        if (objClicked != null)
        {
            AudioPlayer.Instance.Play("Etc", "Button");

            if (objClicked.CompareTag("Next"))
            {
                SetUserName();
                _nRet = 1;
            }
            else if (objClicked.name.Equals("InputField"))
            {
                inputField.Select();
            }
            else if (objClicked.CompareTag("Back"))
            {
                _nRet = 2;
            }
        }
        else
        {
            AudioPlayer.Instance.Play("MissA", "MissA1");
        }

        if (show)
        {
            ShotPage.Instance.CreateShot(false, false, vector3);
        }
    }

    /// <summary>
    /// An empty field stores GUEST, which GameRankManager.AddRank ranks as separate entries instead
    /// of merging by name.
    /// </summary>
    void SetUserName()
    {
        PlayerData.strName = "GUEST";
        if (inputField.text.Length > 0)
        {
            PlayerData.strName = inputField.text;
        }
    }

    /// <summary>
    /// True only for ASCII digits and Latin letters in either case; spaces, symbols and accented
    /// letters return false.
    /// </summary>
    bool id_check(char text)
    {
        switch (text)
        {
            case '0': return true;
            case '1': return true;
            case '2': return true;
            case '3': return true;
            case '4': return true;
            case '5': return true;
            case '6': return true;
            case '7': return true;
            case '8': return true;
            case '9': return true;

            case 'a': return true;
            case 'b': return true;
            case 'c': return true;
            case 'd': return true;
            case 'e': return true;
            case 'f': return true;
            case 'g': return true;
            case 'h': return true;
            case 'i': return true;
            case 'j': return true;
            case 'k': return true;
            case 'l': return true;
            case 'm': return true;
            case 'n': return true;
            case 'o': return true;
            case 'p': return true;
            case 'q': return true;
            case 'r': return true;
            case 's': return true;
            case 't': return true;
            case 'u': return true;
            case 'v': return true;
            case 'w': return true;
            case 'x': return true;
            case 'y': return true;
            case 'z': return true;

            case 'A': return true;
            case 'B': return true;
            case 'C': return true;
            case 'D': return true;
            case 'E': return true;
            case 'F': return true;
            case 'G': return true;
            case 'H': return true;
            case 'I': return true;
            case 'J': return true;
            case 'K': return true;
            case 'L': return true;
            case 'M': return true;
            case 'N': return true;
            case 'O': return true;
            case 'P': return true;
            case 'Q': return true;
            case 'R': return true;
            case 'S': return true;
            case 'T': return true;
            case 'U': return true;
            case 'V': return true;
            case 'W': return true;
            case 'X': return true;
            case 'Y': return true;
            case 'Z': return true;
        }
        return false;
    }

    /// <summary>
    /// S confirms like Next and M or SM backs out; any other key only plays the button sound.
    /// </summary>
    public void OnKeyEnded(string _skey)
    {
        AudioPlayer.Instance.Play("Etc", "Button");
        if (_skey.Equals("S"))
        {
            SetUserName();
            _nRet = 1;
            return;
        }

        if (_skey.Equals("M")
                              || _skey.Equals("SM"))
        {
            _nRet = 2;
            return;
        }
    }

    public int Proc()
    {
        return _nRet;
    }
}
