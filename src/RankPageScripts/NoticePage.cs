/*
 * Shows a modal notice in either a scrollable long panel or a short panel and reports the player's
 * choice through a callback. Call SetLastState first, then StartShow, which picks the panel and
 * sets the game state to NOTICE. After that come SetNoticeText, SetNoticeButton and
 * SetCallbackRetEnded, since the text and button calls work on the panel that StartShow chose.
 * Touches and keys report 11 for confirm or update and 10 for close or cancel. Only the 10 paths
 * close the panel, and Close restores the saved game state and drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticePage : Singleton<NoticePage>
{
    /// <summary>
    /// Receives 10 for close or cancel and 11 for confirm or update.
    /// </summary>
    public delegate void OnCallbackRet(int nRet);
    private event OnCallbackRet OnCallbackRetEnded;

    string strNetUpdateError = "NETWORK ERROR.\nPLEASE TRY AGAIN.";

    GameObject m_goNoticePanel;
    GameObject m_goNoticeShortPanel;
    GameObject m_goNoticeLongPanel;
    /// <summary>
    /// Each panel has three buttons. Button 0 is the single OK used by type 0, and buttons 1 and 2
    /// form the pair used by type 1. Each button's first child is its highlight.
    /// </summary>
    GameObject[] m_goNoticeLongButtons;
    GameObject[] m_goNoticeLongSelectImages;
    GameObject[] m_goNoticeShortButtons;
    GameObject[] m_goNoticeShortSelectImages;
    Transform m_transNoticeLongContent;
    Text m_txtNoticeLong;
    Text m_txtNoticeShort;

    /// <summary>
    /// 0 for a single OK button, 1 for a two-button choice.
    /// </summary>
    int nSelectType;
    /// <summary>
    /// Position within a pair: 0 highlights button 2 and confirms, 1 highlights button 1 and
    /// cancels.
    /// </summary>
    int nSelectIndex;

    /// <summary>
    /// State that Close puts back; nothing is restored when it is GAME_STATE.NONE.
    /// </summary>
    GAME_STATE eLastGAME_STATE;

    bool bIsLongTextBox;

    /// <summary>
    /// Scroll step of 60 units on y for the long panel's content.
    /// </summary>
    Vector3 vector3ContentMove;

    int m_nRet;
    /// <summary>
    /// Caches the panel hierarchy and hides both panels, all buttons and all highlights. Each panel
    /// needs a Button GameObjects child with at least three children.
    /// </summary>
    public void StartA()
    {
        m_goNoticePanel = GameObject.Find("NoticeUIPanel");

        m_goNoticeLongPanel = m_goNoticePanel.transform.Find("Long Notice").gameObject;
        m_goNoticeShortPanel = m_goNoticePanel.transform.Find("Short Notice").gameObject;

        m_goNoticePanel.transform.localPosition = Vector3.zero;
        m_goNoticeLongPanel.SetActive(false);
        m_goNoticeShortPanel.SetActive(false);
        m_goNoticeLongButtons = new GameObject[3];
        m_goNoticeShortButtons = new GameObject[3];
        m_goNoticeLongSelectImages = new GameObject[3];
        m_goNoticeShortSelectImages = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            m_goNoticeLongButtons[i] = m_goNoticeLongPanel.transform.Find("Button GameObjects").GetChild(i).gameObject;
            m_goNoticeLongSelectImages[i] = m_goNoticeLongButtons[i].transform.GetChild(0).gameObject;
            m_goNoticeShortButtons[i] = m_goNoticeShortPanel.transform.Find("Button GameObjects").GetChild(i).gameObject;
            m_goNoticeShortSelectImages[i] = m_goNoticeShortButtons[i].transform.GetChild(0).gameObject;
            m_goNoticeLongButtons[i].SetActive(false);
            m_goNoticeLongSelectImages[i].SetActive(false);
            m_goNoticeShortButtons[i].SetActive(false);
            m_goNoticeShortSelectImages[i].SetActive(false);
        }


        m_transNoticeLongContent = m_goNoticeLongPanel.transform.Find("Scroll View/Viewport/Content");
        m_txtNoticeLong = m_goNoticeLongPanel.transform.Find("Scroll View/Viewport/Content/Long Info Text").GetComponent<Text>();
        m_txtNoticeShort = m_goNoticeShortPanel.transform.Find("Short InfoText").GetComponent<Text>();

        vector3ContentMove = new Vector3(0, 60, 0);
    }

    /// <summary>
    /// Shot effects are cleared both when showing and when hiding, but the touch and key handlers
    /// are attached only when showing. Hiding leaves the handlers attached, so OnKeyEnded checks
    /// whether the panel is visible.
    /// </summary>
    public void SetActive(bool isActive)
    {
        ShotPage.Instance.AllClear(true);
        if (isActive)
        {
            SensorData.Instance.OnCallbackTouchEnded(OnTouchEnded);
            SwitchData.Instance.OnCallbackKeyEnded(OnKeyEnded);
        }
        m_goNoticePanel.SetActive(isActive);
    }

    public void SetLastState(GAME_STATE eGAME_STATE)
    {
        eLastGAME_STATE = eGAME_STATE;
    }

    /// <summary>
    /// Resets the choice to a single OK, records which panel is in use and moves the long content
    /// back to its start before showing that one panel.
    /// </summary>
    public void StartShow(bool isLong)
    {
        m_nRet = 0;
        nSelectType = 0;
        nSelectIndex = 0;
        SetActive(true);
        m_goNoticeLongPanel.SetActive(false);
        m_goNoticeShortPanel.SetActive(false);

        bIsLongTextBox = isLong;

        m_transNoticeLongContent.localPosition = Vector3.zero;

        if (isLong)
        {
            m_goNoticeLongPanel.SetActive(true);
        }
        else
        {
            m_goNoticeShortPanel.SetActive(true);
        }

        MainScript.eGAME_STATE = GAME_STATE.NOTICE;
    }


    /// <summary>
    /// Because the callback is cleared here, SetCallbackRetEnded must be called again for each
    /// showing.
    /// </summary>
    public void Close()
    {
        SetActive(false);
        m_goNoticeLongPanel.SetActive(false);
        m_goNoticeShortPanel.SetActive(false);
        m_nRet = 0;

        if (eLastGAME_STATE != GAME_STATE.NONE)
            MainScript.eGAME_STATE = eLastGAME_STATE;

        OnCallbackRetEnded = null;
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
    /// Every object under the touch point is checked, so one touch can match more than one name.
    /// Update counts only on the long panel and Ok only on the short one; both report 11 and leave
    /// the panel open.
    /// </summary>
    void ShootChecker(Vector3 vector3, bool show)
    {
        PlayerData._nTouchCount++;

        GameObject[] dGameObject = GPUtils.GetCilckGameObjects2D(vector3, Camera.main);

        if (show)
            ShotPage.Instance.CreateShot(false, false, vector3);

        if (dGameObject != null)
        {
            for (int i = 0; i < dGameObject.Length; i++)
            {
                if (dGameObject[i].name.Contains("Close") || dGameObject[i].name.Contains("Back"))
                {
                    AudioPlayer.Instance.Play("Etc", "Button");
                    OnCallbackRetEnded?.Invoke(10);
                    Close();
                }

                if (bIsLongTextBox)
                {
                    if (dGameObject[i].name.Contains("Update"))
                    {
                        AudioPlayer.Instance.Play("Etc", "Button");
                        OnCallbackRetEnded?.Invoke(11);
                    }
                }
                else
                {
                    if (dGameObject[i].name.Contains("Ok"))
                    {
                        AudioPlayer.Instance.Play("Etc", "Button");
                        OnCallbackRetEnded?.Invoke(11);
                    }
                }
            }
        }
        else
        {
            AudioPlayer.Instance.Play("MissA", "MissA1");
        }
    }

    public void OnKeyEnded(string keys)
    {
        // The handlers stay attached after hiding, so keys that arrive while the panel is hidden
        // are dropped here.
        if (!m_goNoticePanel.activeInHierarchy)
        {
            return;
        }

        // S presses the highlighted button. With a single OK it reports 10 and closes. With a
        // pair, index 0 reports 11 and stays open, while index 1 reports 10 and closes.
        if (keys.CompareTo("S") == 0)
        {
            if (nSelectType == 0)
            {
                AudioPlayer.Instance.Play("Etc", "Button");
                OnCallbackRetEnded?.Invoke(10);
                Close();
                return;
            }

            if (bIsLongTextBox)
            {
                AudioPlayer.Instance.Play("Etc", "Button");
                if (nSelectIndex == 0)
                {
                    OnCallbackRetEnded?.Invoke(11);
                }
                else
                {
                    OnCallbackRetEnded?.Invoke(10);
                    Close();
                }
            }
            else
            {
                AudioPlayer.Instance.Play("Etc", "Button");
                if (nSelectIndex == 0)
                {
                    OnCallbackRetEnded?.Invoke(11);
                }
                else
                {
                    OnCallbackRetEnded?.Invoke(10);
                    Close();
                }
            }

            return;
        }

        // U subtracts the scroll step from the long content's y position and D adds it; on the
        // short panel they only play the sound.
        if (keys.CompareTo("U") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Move");
            if (bIsLongTextBox)
            {
                m_transNoticeLongContent.localPosition -= vector3ContentMove;
            }
            return;
        }

        if (keys.CompareTo("D") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Move");
            if (bIsLongTextBox)
            {
                m_transNoticeLongContent.localPosition += vector3ContentMove;
            }
            return;
        }

        // With a pair the index wraps, so from 0, L gives -1, which becomes 1. With a single OK
        // the index stays 0 and only the highlight is refreshed.
        if (keys.CompareTo("L") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Move");
            if (nSelectType == 1)
            {
                nSelectIndex -= 1;
                if (nSelectIndex < 0)
                    nSelectIndex = 1;
            }
            SelectIndex();
            return;
        }

        if (keys.CompareTo("R") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Move");
            if (nSelectType == 1)
            {
                nSelectIndex += 1;
                if (nSelectIndex > 1)
                    nSelectIndex = 0;
            }
            SelectIndex();
            return;
        }
    }

    public int Proc()
    {
        return m_nRet;
    }

    public void SetCallbackRetEnded(OnCallbackRet callback)
    {
        OnCallbackRetEnded = callback;
    }

    public void SetNoticeText(string txt)
    {
        if (bIsLongTextBox)
        {
            m_txtNoticeLong.text = txt;
        }
        else
        {
            m_txtNoticeShort.text = txt;
        }
    }

    /// <summary>
    /// Hides the buttons of the panel chosen by the last StartShow only.
    /// </summary>
    private void HideAllButtons()
    {
        if (bIsLongTextBox)
        {
            for (int i = 0; i < m_goNoticeLongButtons.Length; i++)
            {
                m_goNoticeLongButtons[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < m_goNoticeShortButtons.Length; i++)
            {
                m_goNoticeShortButtons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Must follow StartShow so that the right panel's buttons appear; the choice starts at index
    /// 0, the confirm button.
    /// </summary>
    public void SetNoticeButton(int type)
    {
        nSelectType = type;
        nSelectIndex = 0;
        HideAllButtons();
        if (bIsLongTextBox)
        {
            if (nSelectType == 0) //OK
            {
                m_goNoticeLongButtons[0].SetActive(true);
            }
            else                    //ok or cancel
            {
                m_goNoticeLongButtons[2].SetActive(true);
                m_goNoticeLongButtons[1].SetActive(true);
            }
        }
        else
        {
            if (nSelectType == 0) //OK
            {
                m_goNoticeShortButtons[0].SetActive(true);
            }
            else                    //ok or cancel
            {
                m_goNoticeShortButtons[2].SetActive(true);
                m_goNoticeShortButtons[1].SetActive(true);
            }
        }
        SelectIndex();
    }

    /// <summary>
    /// Only turns highlights on for the current type; within a pair the other highlight is turned
    /// off. Highlights of hidden buttons are hidden along with them, since they are child objects.
    /// </summary>
    private void SelectIndex()
    {
        if (bIsLongTextBox)
        {
            if (nSelectType == 0)
            {
                m_goNoticeLongSelectImages[0].SetActive(true);
            }
            else
            {
                if (nSelectIndex == 0)
                {
                    m_goNoticeLongSelectImages[1].SetActive(false);
                    m_goNoticeLongSelectImages[2].SetActive(true);
                }
                else
                {
                    m_goNoticeLongSelectImages[2].SetActive(false);
                    m_goNoticeLongSelectImages[1].SetActive(true);
                }
            }
        }
        else
        {
            if (nSelectType == 0)
            {
                m_goNoticeShortSelectImages[0].SetActive(true);
            }
            else
            {
                if (nSelectIndex == 0)
                {
                    m_goNoticeShortSelectImages[1].SetActive(false);
                    m_goNoticeShortSelectImages[2].SetActive(true);
                }
                else
                {
                    m_goNoticeShortSelectImages[2].SetActive(false);
                    m_goNoticeShortSelectImages[1].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Shows the short panel with the network error text and a single OK button.
    /// </summary>
    internal void NetworkError()
    {
        StartShow(false);
        SetNoticeText(strNetUpdateError);
        SetNoticeButton(0);
    }
}
