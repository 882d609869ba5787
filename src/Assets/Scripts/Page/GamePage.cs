/*
 * Runs one round of a target-shooting screen. StartA caches scene objects and starts a per-frame
 * state loop. StartShow, reached from CmdLine or a JSON network command, resets the round and
 * either plays a stand-by intro with a random delay or resumes at once, then ShowTarget hands play
 * to one of four target-type pages. Touch and key input pass through ShootChecker and OnKeyEnded,
 * which drive the Clear/CP menu and forward shots to the active page while shooting is allowed.
 * The static eGAME_STATE links ShowTarget to the loop, and the caller polls the round's result
 * through Proc.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Newtonsoft.Json.Linq;

public class GamePage : Singleton<GamePage>
{
    /// <summary>
    /// Overlay captions; only index 0 is shown here, during the stand-by intro in CoProc.
    /// </summary>
    private string[] _sTexts = new string[] { "STAND BY", "GOOD", "TIME OUT", "END" };

    /// <summary>
    /// Static, so it is shared by every use of the class; ShowTarget writes A–D and CoTypeCheckProc
    /// polls it every frame.
    /// </summary>
    public static GAME_STATE eGAME_STATE;

    /// <summary>
    /// A–D are 0–3 so they line up with the target index given to ShowTarget; the remaining members
    /// follow implicitly as 4 to 9.
    /// </summary>
    public enum GAME_STATE
    {
        A = 0,  // 테스트 A
        B = 1,  // 테스트 B
        C = 2,  // 테스트 C
        D = 3,  // 테스트 D
        READY,      // 초기
        START,      // 시작대기
        PLAY,       // 테스트 시작
        WAIT,       // 버튼 무시
        END,        // 게임끝
        CLEAR       // STAGE CLEAR 연출
    };

    GameObject _objGamePanel;

    // 리턴 값
    int _nRet;

    bool _bIsTimer;
    /// <summary>
    /// Handle kept so StartTimer can stop a previous countdown before starting another.
    /// </summary>
    Coroutine coTimer;

    /// <summary>
    /// Gate for shots: while false, ShootChecker still handles menu hits but drops everything else.
    /// </summary>
    bool _bIsShootStart;
    bool _bIsSendPlayerData;

    WaitForSeconds _startWaitForSeconds;
    WaitForSeconds _randomWaitForSeconds;

    /// <summary>
    /// Chooses which target page receives shots in ShootChecker, independent of eGAME_STATE.
    /// </summary>
    int _nShowTargetIndex;

    bool isMenuOn;
    Animator animMenuButton;
    Transform transformMenuButton;

    /// <summary>
    /// Highlight images for the two menu entries: index 0 is Clear and index 1 is CP, chosen by
    /// nSelectIndex.
    /// </summary>
    GameObject[] m_goSelectImages;
    int nSelectIndex;
    int nMenuHitCount;

    /// <summary>
    /// Must run once before any other member, because they use the objects found here by name. The
    /// state loop it starts never ends.
    /// </summary>
    public void StartA()
    {
        _objGamePanel = GameObject.Find("Game Panel");

        _bIsTimer = false;
        _startWaitForSeconds = new WaitForSeconds(0.5f);

        PlayerData.ResetPlayerData();
        // READY makes the loop's first pass reset the player data again and drop into WAIT.
        eGAME_STATE = GAME_STATE.READY;

        animMenuButton = GameObject.Find("Menu Buttons").GetComponent<Animator>();

        transformMenuButton = animMenuButton.transform.Find("Menu Button");

        m_goSelectImages = new GameObject[2];
        m_goSelectImages[0] = transformMenuButton.Find("Clear Button/Clear Select Image").gameObject;
        m_goSelectImages[1] = transformMenuButton.Find("CP Button/CP Select Image").gameObject;

        // The menu stays hidden until SetActive(true) is called from StartShow.
        animMenuButton.gameObject.SetActive(false);

        StartCoroutine(CoTypeCheckProc());
    }

    public void SetActive(bool bIsActive)
    {
        _objGamePanel.SetActive(bIsActive);
        animMenuButton.gameObject.SetActive(bIsActive);
    }

    public bool GetActive()
    {
        return _objGamePanel.activeSelf;
    }

    /// <summary>
    /// _nRet is set back to 0 so Proc reports a running round again. With _bIsFirst the intro in
    /// CoProc enables shooting later; without it shooting is enabled at once, any open menu
    /// collapses and the input callbacks are registered here.
    /// </summary>
    public void StartShow(bool _bIsFirst, int _nTargetIndex)
    {
        _bIsShootStart = false;

        // 게임중 상태 체크 및 타이머
        PlayerData._bIsPlay = true;

        // 리턴 초기화
        _nRet = 0;

        // 점 데이터 리셋
        ShotPage.Instance.AllClear(true);

        SetActive(true);

        // 가비지 컬렉션 작동
        System.GC.Collect();

        if (_bIsFirst)
        {
            StartCoroutine(CoProc());
        }
        else
        {
            // Unlike CoProc, this path does not call StartTimer, so the time limit is not
            // restarted.
            _bIsShootStart = true;
            _bIsSendPlayerData = true;

            if (isMenuOn)
            {
                isMenuOn = false;
                animMenuButton.Play("MenuButton_Default");
            }

            OverlayPage.Instance.SetActive(false);

            // 키보드 입력 지연 방지
            SwitchData.Instance.OnCallbackKeyEnded(OnKeyEnded);

            // 타겟 입력 지연 방지
            SensorData.Instance.OnCallbackTouchEnded(OnTouchEnded);
        }

        // Setting the target also sets eGAME_STATE, which the loop begins polling on its next
        // frame.
        ShowTarget(_nTargetIndex);
    }

    /// <summary>
    /// Closes all four pages, then opens one. An index outside 0–3 leaves every page closed and
    /// eGAME_STATE unchanged.
    /// </summary>
    public void ShowTarget(int _nIndex)
    {
        _nShowTargetIndex = _nIndex;

        // 타겟 모두 Close
        TargetAllClose();

        switch (_nIndex)
        {
            case 0: // 타겟 구분 A
                eGAME_STATE = GAME_STATE.A;
                TargetTypeAPage.Instance.StartShow();
                break;

            case 1: // 타겟 구분 B
                eGAME_STATE = GAME_STATE.B;
                TargetTypeBPage.Instance.StartShow();
                break;

            case 2: // 타겟 구분 C
                eGAME_STATE = GAME_STATE.C;
                TargetTypeCPage.Instance.StartShow();
                break;

            case 3: // 타겟 구분 D
                eGAME_STATE = GAME_STATE.D;
                TargetTypeDPage.Instance.StartShow();
                break;
        }
    }

    void TargetAllClose()
    {
        TargetTypeAPage.Instance.Close();
        TargetTypeBPage.Instance.Close();
        TargetTypeCPage.Instance.Close();
        TargetTypeDPage.Instance.Close();
    }

    /// <summary>
    /// Each frame, while in A–D, it polls the matching page's Proc; a result of 1 ends that target.
    /// CLEAR, END and READY fall to WAIT, READY also resetting player data. START, PLAY and WAIT do
    /// nothing.
    /// </summary>
    IEnumerator CoTypeCheckProc()
    {
        while (true)
        {
            // Yields first, so the first check happens on the frame after StartA.
            yield return null;
            if (eGAME_STATE == GAME_STATE.A)
            {
                // 타겟 구분이 A
                if (TargetTypeAPage.Instance.Proc() == 1)
                {
                    // Moving to WAIT before starting NextTarget stops the next frame from polling
                    // the page again and launching a second NextTarget.
                    eGAME_STATE = GAME_STATE.WAIT;

                    // 샷 금지
                    _bIsShootStart = false;

                    StartCoroutine(TargetHandler.Instance.NextTarget());
                }
            }
            else if (eGAME_STATE == GAME_STATE.B)
            {
                // 타겟 구분이 B
                if (TargetTypeBPage.Instance.Proc() == 1)
                {
                    eGAME_STATE = GAME_STATE.WAIT;

                    // 샷 금지
                    _bIsShootStart = false;

                    StartCoroutine(TargetHandler.Instance.NextTarget());
                }
            }
            else if (eGAME_STATE == GAME_STATE.C)
            {
                // 타겟 구분이 C
                if (TargetTypeCPage.Instance.Proc() == 1)
                {
                    eGAME_STATE = GAME_STATE.WAIT;

                    // 샷 금지
                    _bIsShootStart = false;

                    StartCoroutine(TargetHandler.Instance.NextTarget());
                }
            }
            else if (eGAME_STATE == GAME_STATE.D)
            {
                // 타겟 구분이 D
                if (TargetTypeDPage.Instance.Proc() == 1)
                {
                    eGAME_STATE = GAME_STATE.WAIT;

                    // 샷 금지
                    _bIsShootStart = false;

                    StartCoroutine(TargetHandler.Instance.NextTarget());
                }
            }
            else if (eGAME_STATE == GAME_STATE.CLEAR)
            {
                eGAME_STATE = GAME_STATE.WAIT;
            }
            else if (eGAME_STATE == GAME_STATE.END)
            {
                eGAME_STATE = GAME_STATE.WAIT;
            }
            else if (eGAME_STATE == GAME_STATE.READY)
            {
                eGAME_STATE = GAME_STATE.WAIT;

                PlayerData.ResetPlayerData();
            }
        }
    }

    /// <summary>
    /// Intro sequence: resets the menu, shows the stand-by text and timer, notifies devices, waits,
    /// then enables shooting and starts the time limit.
    /// </summary>
    IEnumerator CoProc()
    {
        isMenuOn = false;
        animMenuButton.Play("MenuButton_Default");
        nMenuHitCount = 0;

        OverlayPage.Instance.SetActive(true);
        OverlayPage.Instance.SetText(_sTexts[0], 2);

        TimerPage.Instance.SetActive(true);
        TimerPage.Instance.StartShow();

        // Sends {"cmd":2,"gindex":0} to the IP of every known device.
        if (Singleton<UdpSocketUnirx>.Instance.keyValuePair != null)
        {
            for (int i = 0; i < Singleton<UdpSocketUnirx>.Instance.keyValuePair.Count; i++)
            {
                DeviceInformation deviceInformation = Singleton<UdpSocketUnirx>.Instance.keyValuePair.Values.ToList()[i];
                //Json변환
                JObject JObjectJson = new JObject();
                JObjectJson.Add("cmd", 2);
                JObjectJson.Add("gindex", (int)0);
                Singleton<UdpSocketUnirx>.Instance.UdpSend(deviceInformation._sIP, JObjectJson.ToString());
            }
        }

        // 지연 대기 시간 0.5초
        yield return _startWaitForSeconds;

        AudioPlayer.Instance.Play("Etc", "standby");

        // 랜덤 딜레이
        float nRandomDeley = UnityEngine.Random.Range(20, 30);
        // Range with int arguments excludes the upper bound, so this gives 20–29, scaled to
        // 2.0–2.9 seconds; for example, 25 becomes a 2.5 s wait.
        nRandomDeley *= 0.1F;
        _randomWaitForSeconds = new WaitForSeconds(nRandomDeley);
        yield return _randomWaitForSeconds;
        _randomWaitForSeconds = null;

        OverlayPage.Instance.SetActive(false);
        AudioPlayer.Instance.Play("Etc", "Beep");

        TimerPage.Instance.SetUpText();
        // Shots count only from here, after the beep, so taps during the stand-by delay are
        // ignored.
        _bIsShootStart = true;
        _bIsSendPlayerData = true;

        // 키보드 입력 지연 방지
        SwitchData.Instance.OnCallbackKeyEnded(OnKeyEnded);

        // 타겟 입력 지연 방지
        SensorData.Instance.OnCallbackTouchEnded(OnTouchEnded);

        StartTimer();
    }

    public void Close()
    {
        _bIsShootStart = false;
        SetActive(false);
    }

    #region Touch Event Functions

    /// <summary>
    /// Builds the point with z = 0 before handing it to the Vector3 overload.
    /// </summary>
    public void OnTouchEnded(float _fX, float _fY, bool show)
    {
        Vector3 vector3 = new Vector3(_fX, _fY);
        OnTouchEnded(vector3, show);
    }

    public void OnTouchEnded(Vector3 vector3, bool show)
    {
        ShootChecker(vector3, show);
    }

    /// <summary>
    /// Any touch first collapses an open menu. Menu hits are then handled even when shooting is
    /// blocked, and only after that do the gates, counters and target dispatch apply.
    /// </summary>
    void ShootChecker(Vector3 vector3, bool show)
    {
        // Saved before the collapse above flips isMenuOn. A tap on the menu button therefore
        // closes it when it was open and opens it with Clear highlighted when it was closed.
        bool bWasMenuOn = isMenuOn;
        if (isMenuOn)
        {
            animMenuButton.Play("MenuButton_Back", -1, 0);
            isMenuOn = !isMenuOn;
        }

        GameObject hitObject = GPUtils.GetCilckGameObject2D(vector3, Camera.main);
        if (hitObject != null)
        {
            // Substring tests on the hit object's name are checked in this order, and the first
            // match wins.
            if (hitObject.name.Contains("Menu Button"))
            {
                AudioPlayer.Instance.Play("Etc", "Button");
                ++nMenuHitCount;
                if (!bWasMenuOn)
                {
                    animMenuButton.Play("MenuButton_Spread", -1, 0);
                }
                isMenuOn = !bWasMenuOn;
                AllUnSelectImage();
                nSelectIndex = 0;
                m_goSelectImages[nSelectIndex].SetActive(true);
                return;
            }
            else if (hitObject.name.Contains("Clear"))
            {
                AudioPlayer.Instance.Play("Etc", "Button");
                AllUnSelectImage();
                nSelectIndex = 0;
                m_goSelectImages[nSelectIndex].SetActive(true);
                ClearButtonAction();
                return;
            }
            else if (hitObject.name.Contains("CP"))
            {
                AudioPlayer.Instance.Play("Etc", "Button");
                AllUnSelectImage();
                nSelectIndex = 1;
                m_goSelectImages[nSelectIndex].SetActive(true);
                // 4 is the result Proc reports for the CP entry.
                _nRet = 4;
                return;
            }
        }

        if (!_bIsShootStart)
        {
            return;
        }

        // 1 means StopGame has ended the round, so later shots are ignored.
        if (_nRet == 1)
        {
            return;
        }

        ++PlayerData._nTouchCount;
        PlayerData._nShootCount++;
        // The first counted shot hides the timer page.
        if (PlayerData._nShootCount == 1)
        {
            if (TimerPage.Instance.GetActive())
            {
                TimerPage.Instance.Close();
            }
        }

        switch (_nShowTargetIndex)
        {
            case 0: // 타겟 구분 A
                TargetTypeAPage.Instance.ShootChecker(vector3, show);
                break;

            case 1: // 타겟 구분 B
                TargetTypeBPage.Instance.ShootChecker(vector3, show);
                break;

            case 2: // 타겟 구분 C
                TargetTypeCPage.Instance.ShootChecker(vector3, show);
                break;

            case 3: // 타겟 구분 D
                TargetTypeDPage.Instance.ShootChecker(vector3, show);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Stops the round once the shot count reaches the limit; for example, with a limit of 10 the
    /// tenth shot stops it.
    /// </summary>
    void ShootCountCheck()
    {
        if (PlayerData._nShootCount >= PlayerData._nLimitShootCount)
        {
            StopGame();
        }
    }

    /// <summary>
    /// Stops the countdown, blocks shots, collapses the menu and sets _nRet to 1, which
    /// ShootChecker and Proc both read.
    /// </summary>
    void StopGame()
    {
        StopTimer();

        _bIsShootStart = false;

        _bIsShootStart = false;
        if (isMenuOn)
        {
            animMenuButton.Play("MenuButton_Default");
            isMenuOn = false;
        }
        _nRet = 1;
    }

    /// <summary>
    /// Adds each frame's deltaTime to PlayerData._nTimerCount, starting from whatever value it
    /// holds. For example, with a limit of 30 the round stops on the first frame where the sum
    /// reaches 30 s.
    /// </summary>
    IEnumerator Timer()
    {
        while (true)
        {
            PlayerData._nTimerCount += Time.deltaTime;
            if (PlayerData._nTimerCount >= PlayerData._nLimiteTimerCount)
            {
                StopGame();
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Must be run as a coroutine; it clears the send flag one second after it starts.
    /// </summary>
    internal IEnumerator StopSend()
    {
        yield return new WaitForSeconds(1f);
        _bIsSendPlayerData = false;
    }

    void StartTimer()
    {
        _bIsTimer = true;
        if (coTimer != null)
        {
            StopCoroutine(coTimer);
        }
        coTimer = StartCoroutine(Timer());
    }

    /// <summary>
    /// Leaves coTimer set; StartTimer stops it again before starting a new one.
    /// </summary>
    public void StopTimer()
    {
        _bIsTimer = false;
        if (coTimer != null)
        {
            StopCoroutine(coTimer);
        }
    }

    /// <summary>
    /// Ignored while the game panel is hidden. S opens the menu or confirms the highlighted entry,
    /// M closes it, SM ends with result 3, and L and R move the highlight.
    /// </summary>
    public void OnKeyEnded(string keys)
    {
        if (!_objGamePanel.activeSelf)
        {
            return;
        }

        if (keys.CompareTo("S") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            if (isMenuOn)
            {
                // With the menu open, S confirms the highlighted entry: 0 runs Clear (result 3)
                // and 1 sets result 4.
                if (nSelectIndex == 0)
                {
                    ClearButtonAction();
                }
                else if (nSelectIndex == 1)
                {
                    _nRet = 4;
                }
            }
            else
            {
                animMenuButton.Play("MenuButton_Spread", -1, 0);
                isMenuOn = !isMenuOn;
                nSelectIndex = 0;
                AllUnSelectImage();
                m_goSelectImages[nSelectIndex].SetActive(true);
            }
        }

        if (keys.CompareTo("M") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            if (isMenuOn)
            {
                animMenuButton.Play("MenuButton_Back", -1, 0);
                isMenuOn = !isMenuOn;
            }
        }

        // SM gives result 3 directly, without touching the menu animation.
        if (keys.CompareTo("SM") == 0)
        {
            AudioPlayer.Instance.Play("Etc", "Button");
            _nRet = 3;
        }

        if (keys.CompareTo("L") == 0)
        {
            SelectButton(false);
            AudioPlayer.Instance.Play("Etc", "Move");
        }

        if (keys.CompareTo("R") == 0)
        {
            SelectButton(true);
            AudioPlayer.Instance.Play("Etc", "Move");
        }
    }

    /// <summary>
    /// 0 resumes without the intro, and any other value runs it; both use target 0.
    /// </summary>
    public void CmdLine(int n)
    {
        if (n == 0)
        {
            StartShow(false, 0);
        }
        else
        {
            StartShow(true, 0);
        }
        
    }

    /// <summary>
    /// Expects integer "cmd" and "gindex" fields. cmd 0 starts with the intro and 3 resumes without
    /// it; other codes are ignored. Parsing throws on malformed JSON, a missing field or a
    /// non-integer value.
    /// </summary>
    public void CommandLine(string _sMessage)
    {
        JObject JObjectJson = JObject.Parse(_sMessage);
        int nNetworkCode = int.Parse(JObjectJson["cmd"].ToString());
        int gindex = int.Parse(JObjectJson["gindex"].ToString());
        switch (nNetworkCode)
        {
            case 0:
                StartShow(true, gindex);
                break;
            case 3:
                StartShow(false, gindex);
                break;
        }
    }

    /// <summary>
    /// Result polled by the caller: 0 while running, 1 when the time limit stopped the round, 3 for
    /// Clear, 4 for CP.
    /// </summary>
    public int Proc()
    {
        return _nRet;
    }

    void ClearButtonAction()
    {
        animMenuButton.Play("MenuButton_Default");
        isMenuOn = false;
        _nRet = 3;
    }

    /// <summary>
    /// Same effect as ClearButtonAction, but as a coroutine that finishes one frame later.
    /// </summary>
    IEnumerator BackButtonAction()
    {
        animMenuButton.Play("MenuButton_Default");
        isMenuOn = false;
        _nRet = 3;
        yield return null;
    }

    void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            m_goSelectImages[i].SetActive(false);
        }
    }

    /// <summary>
    /// Moves the highlight between the two entries with wrap-around, only while the menu is open;
    /// for example, index 1 moved up becomes 2 and wraps to 0.
    /// </summary>
    void SelectButton(bool up)
    {
        if (!isMenuOn)
        {
            return;
        }
        AllUnSelectImage();
        if (up)
        {
            ++nSelectIndex;
            if (nSelectIndex > 1)
            {
                nSelectIndex = 0;
            }
        }
        else
        {
            --nSelectIndex;
            if (nSelectIndex < 0)
            {
                nSelectIndex = 1;
            }
        }
        m_goSelectImages[nSelectIndex].SetActive(true);
    }
}
