/*
 * Runs the end-of-game result screen, which has three parts. It shows the player's time, hits,
 * misses and penalty. It shows a fifteen-row rank list, filled from lists that GameRankManager
 * delivers through OnRankData. It offers rank tabs and three buttons, driven by touch or keys.
 * StartA must run first: it finds the scene objects, builds the rank rows and registers the rank
 * callback. ResultShow then activates the page, plays the top-bar animation and fills the score
 * texts. Input moves a focus between the tab row (nSwitchIndex 0) and the button row (nSwitchIndex
 * 1) and sets m_nRet, which the caller polls through Proc. A ranking reset goes out through
 * NoticePage and comes back through NoticeButtonSelect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ResultPage : Singleton<ResultPage>
{
    /// <summary>
    /// 0 means no choice yet, 1 comes from Agree or button 1, and 2 comes from Home, button 2 or
    /// the end of Timer.
    /// </summary>
    private int m_nRet;

    private GameObject m_goResultObject;

    private GameObject m_goThreeBtn;
    private GameObject m_goTopBarImage;

    private Text m_txtRank;
    private Text m_txtHit;
    private Text m_txtMiss;
    private Text m_txtTotal;
    private Text m_txtTime;
    private Text m_txtPenalty;
    private Text m_txtPenaltySymbol;

    private string strResetCheck = "WOULD YOU LIKE TO RESET THE RANKING?";

    private Transform m_imageRankBackground;
    #region Rank
    private Sprite[] m_spriteTops;

    private GameObject m_goRankPrefabTop;
    private GameObject m_goRankPrefabUser;

    /// <summary>
    /// This is the layout mode sent with the solo list. Mode 0 highlights the user's own row. Mode
    /// 1 hides the line under row 9 and highlights the fixed row 12. topBgIndex plays the same role
    /// for the top list.
    /// </summary>
    int soloBgIndex;
    /// <summary>
    /// This rank is one-based. In mode 0, a value below 1 means no solo row is highlighted.
    /// </summary>
    int nUserRank;
    List<string[]> soloRankData;

    int topBgIndex;
    int nUserTopRank;
    List<string[]> topRankData;

    /// <summary>
    /// The last tab chosen, reused when Back returns focus to the buttons.
    /// </summary>
    int nSelectTab;

    #endregion

    /// <summary>
    /// Picks one of three buttons: 0 opens the ranking reset prompt, 1 sets m_nRet to 1 and 2 sets
    /// m_nRet to 2.
    /// </summary>
    private int nSelectIndex;
    private GameObject[] m_goSelectImages;

    private List<PrefabRankUnit> prefabRankUnits;

    private int nSwitchIndex;

    private GameObject imgLineBar;

    private Coroutine CoTimer;

    private GameObject[] m_goSelectTabs;
    private GameObject[] m_goSelectTabsOn;
    private GameObject[] m_goSelectTabsOff;

    /// <summary>
    /// This overlay stays active while the top-bar animation plays. Both input handlers return at
    /// once while it is shown.
    /// </summary>
    private GameObject m_goOverlayImage;
    private Animator animatorTop;

    public void StartA()
    {
        m_goResultObject = GameObject.Find("GameResult");

        m_goThreeBtn = m_goResultObject.transform.Find("ThreeBtn").gameObject;
        m_goTopBarImage = m_goResultObject.transform.Find("Top Bar Image").gameObject;

        m_txtRank = m_goTopBarImage.transform.Find("Text Root/Rank Text").GetComponent<Text>();
        m_txtHit = m_goTopBarImage.transform.Find("Text Root/Hit Text").GetComponent<Text>();
        m_txtMiss = m_goTopBarImage.transform.Find("Text Root/Miss Text").GetComponent<Text>();
        m_txtTotal = m_goTopBarImage.transform.Find("Text Root/Total Text").GetComponent<Text>();
        m_txtTime = m_goTopBarImage.transform.Find("Text Root/Time Text").GetComponent<Text>();
        m_txtPenalty = m_goTopBarImage.transform.Find("Text Root/Penalty Text").GetComponent<Text>();

        m_txtPenaltySymbol = m_goTopBarImage.transform.Find("Text Root/Penalty Symbol Text").GetComponent<Text>();


        animatorTop = m_goTopBarImage.GetComponent<Animator>();

        m_goOverlayImage = m_goResultObject.transform.Find("Over Lay Background").gameObject;

        m_imageRankBackground = m_goResultObject.transform.Find("Rank Root");

        imgLineBar = m_goResultObject.transform.Find("Line Bar Image").gameObject;


        // Order matters here. SetTopSprite must run before CreateRankPrefabs hands the sprites to
        // the top three rows. imgLineBar must already be found, because CreateRankPrefabs ends in
        // RankUISet, which uses it.
        SetGameObjectSelectImage(3);
        SetSelectTabGameObjects();

        SetTopSprite();

        CreateRankPrefabs();

        // Incoming rank lists are only stored. They are drawn on the next SelectTab.
        Singleton<GameRankManager>.Instance.OnCallbackRankDataChanged(OnRankData);


        m_goResultObject.transform.parent.localPosition = Vector3.zero;
    }

    public bool GetActive()
    {
        return m_goResultObject.activeSelf;
    }

    /// <summary>
    /// Every call clears shots. Activating with bNone false resets focus to button 1, shows tab 0
    /// in its off state and starts the best-row action on row 0. bNone true keeps the current
    /// focus, which is how the page comes back from the notice prompt. Handlers are attached on
    /// each activation. Deactivating only hides the object.
    /// </summary>
    public void SetActive(bool bActive, bool bNone = false)
    {
        Singleton<ShotPage>.Instance.AllClear(true);

        if (bActive)
        {
            if (!bNone)
            {
                nSwitchIndex = 1;
                nSelectIndex = 1;
                AllUnSelectImage();
                SelectTab(0, false);

                m_goSelectImages[nSelectIndex].SetActive(true);
                StartCoroutine(prefabRankUnits[0].StartBestAction());
            }

            Singleton<SensorData>.Instance.OnCallbackTouchEnded(OnTouchEnded);
            Singleton<SwitchData>.Instance.OnCallbackKeyEnded(OnKeyEnded);
        }

        m_goResultObject.SetActive(bActive);
    }

    public void Close()
    {
        SetActive(false);
        m_nRet = 0;
    }

    public void StartShow(int a = 0)
    {
        ResultShow(a);
    }

    public void ResultShow(int a)
    {
        // m_nRet is cleared before the page opens, so Proc does not report the choice from an
        // earlier round.
        m_nRet = 0;
        SetActive(true);

        // The overlay this turns on blocks input until the animation ends.
        StartCoroutine(StartTopAction());
        
        #region old

        nSwitchIndex = 1;
        nSelectIndex = 1;
        // SelectTab(0) fills the rows with solo data and shows tab 0 as on. The later SelectTab(0,
        // false) shows it as off, because focus sits on the buttons.
        SelectTab(0);
        AllUnSelectImage();
        m_goSelectImages[nSelectIndex].SetActive(true);

        SelectTab(0, false);
        #endregion

        try
        {
            if (PlayerData.FAIL)
            {
                m_txtRank.text = "-";
                m_txtTime.text = "-";
                m_txtHit.text = "-";
                m_txtMiss.text = "-";
                m_txtTotal.text = "-";
                m_txtPenalty.text = "-";
                m_txtPenaltySymbol.text = "";
            }

            else
            {
                int hit = PlayerData._nHitCount;
                int miss = PlayerData._nMissCount;

                // Totals add every value in keyValuePair to the local counts. For example, a local
                // 8 hits and 2 misses plus one entry with 5 and 1 give 13 hits and 3 misses.
                for (int i = 0; i < Singleton<UdpSocketUnirx>.Instance.keyValuePair.Count; i++)
                {
                    hit += Singleton<UdpSocketUnirx>.Instance.keyValuePair.Values.ToList()[i]._nHitCount;
                    miss += Singleton<UdpSocketUnirx>.Instance.keyValuePair.Values.ToList()[i]._nMissCount;
                }

                // Worked example: a timer of 12.3 gives RoundToInt(1230000) / 100 = 12300, printed
                // as "12.30". The penalty is misses times SettingPage.Penalty in the same units.
                // With 3 misses at 500, the penalty is 1500, the time becomes 13800, and the texts
                // read "13.80" and "+ 1.50".
                int time = Mathf.RoundToInt(PlayerData._nTimerCount * 100000) / 100;
                int penalty = miss * Singleton<SettingPage>.Instance.Penalty;

                time += penalty;

                m_txtTime.text = string.Format("{0:F2}", time * 0.001f);
                m_txtHit.text = string.Format("{0:F0}", hit);
                m_txtMiss.text = string.Format("{0:F0}", miss);
                m_txtTotal.text = string.Format("{0:F0}", hit + miss);
                m_txtPenalty.text = string.Format("+ {0:F2}", penalty * 0.001f);
                m_txtPenaltySymbol.text = "";
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);    
        }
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
        // This check comes before the touch count, so touches blocked by the overlay are not
        // counted.
        if (m_goOverlayImage.activeSelf)
        {
            return;
        }


        PlayerData._nTouchCount++;

        GameObject gameObject = GPUtils.GetCilckGameObject2D(vector3, Camera.main);

        if (show)
 		{
            Singleton<ShotPage>.Instance.CreateShot(false, false, vector3, 0);
        }

        if (gameObject != null)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

            // Tab objects are named with the tab number as the second space-separated word, for
            // example "Tab 1". A name without a numeric second word makes int.Parse throw. Tab 3
            // is ignored.
            if (gameObject.name.Contains("Tab"))
            {
                int tab = int.Parse(gameObject.name.Split(' ')[1]);

                if (tab == 3)
                {
                    return;
                }

                AllUnSelectImage();
                // A touched tab moves focus to the tab row and clears the button highlight.
                nSwitchIndex = 0;

                nSelectTab = tab;
                SelectTab(nSelectTab);

                // The index is count minus one because the count was already raised for this
                // touch. This hides the marker just created for it.
                Singleton<ShotPage>.Instance.HideShot(PlayerData._nTouchCount - 1);
            }

            else if (gameObject.name.Contains("Back"))
            {
                // Back returns focus to the buttons, shows the current tab as off, selects button
                // 0 and opens the reset prompt.
                AllUnSelectImage();

                nSwitchIndex = 1;

                SelectTab(nSelectTab, false);

                nSelectIndex = 0;
                m_goSelectImages[nSelectIndex].SetActive(true);
                
                CheckRankReset();
            }

            else if (gameObject.name.Contains("Agree"))
            {
                // Agree and Home only set m_nRet. The page stays open until the caller acts on
                // Proc.
                m_nRet = 1;
            }

            else if (gameObject.name.Contains("Home"))
            {
                m_nRet = 2;
            }


        }
        else
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
        }
    }

    /// <summary>
    /// The callback is set before the notice opens, so its answer reaches NoticeButtonSelect. This
    /// page is hidden while the notice is up.
    /// </summary>
    private void CheckRankReset()
    {
        Singleton<NoticePage>.Instance.SetCallbackRetEnded(NoticeButtonSelect);
        Singleton<NoticePage>.Instance.StartShow(false);

        Singleton<NoticePage>.Instance.SetNoticeText(strResetCheck);

        Singleton<NoticePage>.Instance.SetNoticeButton(1);
        Singleton<NoticePage>.Instance.SetLastState(GAME_STATE.RESULT);

        SetActive(false);

    }
    
    public void OnKeyEnded(string _skey)
    {
        if (m_goOverlayImage.activeSelf)
        {
            return;
        }


        // S acts only when focus is on the buttons. On the tab row it only plays the sound.
        if (_skey.CompareTo("S") == 0)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

            if (nSwitchIndex == 1)
            {
                if (nSelectIndex == 0)
                {
                    CheckRankReset();
                }

                else if (nSelectIndex == 1)
                {
                    m_nRet = 1;
                }

                else if (nSelectIndex == 2)
                {
                    m_nRet = 2;
                }
            }
        }

        else if (_skey.CompareTo("L") == 0)
        {
            // L and R move along the buttons. U and D switch between the tab row and the button
            // row.
            SelectButton(false);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
        }

        else if (_skey.CompareTo("R") == 0)
        {
            SelectButton(true);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
        }

        else if (_skey.CompareTo("U") == 0)
        {
            SelectSwitchIndex(false);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
        }

        else if (_skey.CompareTo("D") == 0)
        {
            SelectSwitchIndex(true);
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Move", false);
        }
    }

    public int Proc()
    {
        return m_nRet;
    }

    private void AllUnSelectImage()
    {
        for (int i = 0; i < m_goSelectImages.Length; i++)
        {
            m_goSelectImages[i].SetActive(false);
        }
    }

    /// <summary>
    /// Only a count of 3 builds the array. Each button's first child is its highlight image.
    /// </summary>
    private void SetGameObjectSelectImage(int count)
    {
        if (count == 3)
        {
            m_goSelectImages = new GameObject[count];

            for (int i = 0; i < count; i++)
            {
                m_goSelectImages[i] = m_goThreeBtn.transform.GetChild(i).GetChild(0).gameObject;
            }
        }
    }

    /// <summary>
    /// With only two rows, up and down both simply toggle. On the tab row, the tab whose index
    /// equals nSelectIndex is loaded. Index 2 matches no rank list, so it only changes the tab
    /// visuals.
    /// </summary>
    private void SelectSwitchIndex(bool down)
    {
        AllUnSelectImage();

        if (down)
        {
            nSwitchIndex++;
            if (nSwitchIndex > 1)
            {
                nSwitchIndex = 0;
            }
        }
        else
        {
            nSwitchIndex--;
            if (nSwitchIndex < 0)
            {
                nSwitchIndex = 1;
            }
        }

        if (nSwitchIndex == 0)
        {
            SelectTab(nSelectIndex);
        }
        else
        {
            SelectTab(nSelectIndex, false);

            m_goSelectImages[nSelectIndex].SetActive(true);
        }
    }

    /// <summary>
    /// Worked example: from button 2 on the button row, R gives 3, which wraps to 0 and moves focus
    /// to the tab row, so tab 0 is loaded. From index 2 on the tab row, R shows tab 2 as off, moves
    /// focus to button 0 and highlights it. L wraps the same way, from 0 to 2.
    /// </summary>
    private void SelectButton(bool up)
    {
        AllUnSelectImage();

        if (up)
        {
            nSelectIndex++;
            if (nSelectIndex > 2)
            {
                if (nSwitchIndex == 0)
                {
                    nSwitchIndex = 1;
                    SelectTab(nSelectIndex - 1, false);
                }
                else
                {
                    nSwitchIndex = 0;
                }
                nSelectIndex = 0;
            }
        }
        else
        {
            nSelectIndex--;
            if (nSelectIndex < 0)
            {
                if (nSwitchIndex == 0)
                {
                    nSwitchIndex = 1;
                    SelectTab(nSelectIndex + 1, false);
                }
                else
                {
                    nSwitchIndex = 0;
                }
                nSelectIndex = 2;
            }
        }

        // On the tab row, the button index also serves as the tab index.
        if (nSwitchIndex == 0)
        {
            SelectTab(nSelectIndex);
        }
        else
        {
            m_goSelectImages[nSelectIndex].SetActive(true);
        }
    }
    
    /// <summary>
    /// A failed round adds no entry and only re-sorts. Otherwise the totals match ResultShow. The
    /// JSON time already includes the penalty, and "penalty" holds the per-miss value, not the
    /// total.
    /// </summary>
    public void PushRankData()
    {
        if (PlayerData.FAIL)
        {
            Singleton<GameRankManager>.Instance.SortRank();
            return;
        }

        int hit = PlayerData._nHitCount;
        int miss = PlayerData._nMissCount;

        for (int i = 0; i < Singleton<UdpSocketUnirx>.Instance.keyValuePair.Count; i++)
        {
            hit += Singleton<UdpSocketUnirx>.Instance.keyValuePair.Values.ToList()[i]._nHitCount;
            miss += Singleton<UdpSocketUnirx>.Instance.keyValuePair.Values.ToList()[i]._nMissCount;
        }

        int time = Mathf.RoundToInt(PlayerData._nTimerCount * 100000) / 100;
        int penalty = miss * Singleton<SettingPage>.Instance.Penalty;

        time += penalty;

        JObject json = new JObject();
        json.Add("name", PlayerData.strName);
        json.Add("time", time);
        json.Add("hit", hit);
        json.Add("miss", miss);
        json.Add("penalty", Singleton<SettingPage>.Instance.Penalty);

        
        Singleton<GameRankManager>.Instance.AddRank(json.ToString());

    }

    private void SetTopSprite()
    {
        m_spriteTops = new Sprite[3];
        m_spriteTops[0] = Resources.Load<Sprite>(string.Format("Image/GameUIResult/RankResult/NoOneBar"));
        m_spriteTops[1] = Resources.Load<Sprite>(string.Format("Image/GameUIResult/RankResult/NoTwoBar"));
        m_spriteTops[2] = Resources.Load<Sprite>(string.Format("Image/GameUIResult/RankResult/NoThreeBar"));
    }


    /// <summary>
    /// Builds 15 rows. Rows 0 to 2 get the top sprites and sit at y 533, 467 and 401 (step 66).
    /// Rows 3 to 14 sit at 335 - (i - 3) * 70, so row 3 is at 335 and row 14 at -435.
    /// </summary>
    private void CreateRankPrefabs()
    {
        prefabRankUnits = new List<PrefabRankUnit>();


        GameObject prefabUser = Resources.Load("Prefab/RankUserUnit Prefab") as GameObject;

        for (int i = 0; i < 15; i++)
        {
            GameObject obj = Instantiate(prefabUser, m_imageRankBackground.transform);
            obj.transform.localScale = Vector3.one;

            PrefabRankUnit prefab = obj.AddComponent<PrefabRankUnit>();

            if (i < 3)
            {
                obj.transform.localPosition = new Vector3(-1.5f, 533 - (i * 66), 0);

                prefab.SetUI(m_spriteTops);
            }

            else
            {
                obj.transform.localPosition = new Vector3(-1.5f, 335 - ((i - 3) * 70), 0);

                prefab.SetUI(null);
            }


            prefabRankUnits.Add(prefab);
        }

        RankUISet();
    }

    /// <summary>
    /// run true moves rows 10 to 14 to -196 - (i - 10) * 70, so row 10 goes to -196 and row 14 to
    /// -476. false puts row 10 back at -155, which is 41 higher. RankUISet always passes true.
    /// </summary>
    private void ScaleResetRankPrefabs(bool run = false)
    {
        for (int i = 10; i < prefabRankUnits.Count; i++)
        {
            if (run)
            {
                prefabRankUnits[i].transform.localPosition = new Vector3(-1.5f, -196 - ((i - 10) * 70), 0);
            }

            else
            {
                prefabRankUnits[i].transform.localPosition = new Vector3(-1.5f, 335 - ((i - 3) * 70), 0);
            }
        }
    }
    /// <summary>
    /// Clears every row, reapplies the layout, shows the tab as on, then fills it. Any exception is
    /// printed, so rows filled before the failure stay shown.
    /// </summary>
    private void SelectTab(int tab)
    {
        nSelectTab = tab;

        OnRankPrefabReset();

        RankUISet();

        try
        {
            SelectTab(tab, true);

            if (tab == 0) // solo
            {
                if (this.soloRankData == null)
                {
                    return;
                }

                if (this.soloRankData.Count < 1)
                {
                    return;
                }

                // In mode 0, the rows follow list order. A list longer than the 15 rows throws
                // when it passes the last row, and the outer catch prints the error.
                if (soloBgIndex == 0)
                {
                    for (int i = 0; i < this.soloRankData.Count; i++)
                    {
                        this.prefabRankUnits[i].SetText(this.soloRankData[i]);

                        if (i < 3)
                        {
                            this.prefabRankUnits[i].SetTopBackground(i);
                        }
                    }

                    if (nUserRank < 1)
                    {
                        return;
                    }

                    this.prefabRankUnits[nUserRank - 1].SelectUserData();
                }

                else if (soloBgIndex == 1)
                {

                    for (int i = 0; i < this.soloRankData.Count; i++)
                    {
                        this.prefabRankUnits[i].SetText(this.soloRankData[i]);

                        if (i < 3)
                        {
                            this.prefabRankUnits[i].SetTopBackground(i);
                        }

                        // In mode 1, the line under row 9 is hidden and row 12 is highlighted,
                        // whatever nUserRank holds.
                        if (i == 9)
                        {
                            this.prefabRankUnits[i].HideLine();
                        }
                    }

                    this.prefabRankUnits[12].SelectUserData();

                }

                // Early returns skip this line, so the rank text keeps its previous value when no
                // data exists.
                m_txtRank.text = nUserRank.ToString();
            }

            else if (tab == 1) // top
            {
                if (this.topRankData == null)
                {
                    return;
                }

                if (this.topRankData.Count < 1)
                {
                    return;
                }


                if (topBgIndex == 0)
                {
                    for (int i = 0; i < this.topRankData.Count; i++)
                    {
                        this.prefabRankUnits[i].SetText(this.topRankData[i]);

                        if (i < 3)
                        {
                            this.prefabRankUnits[i].SetTopBackground(i);
                        }
                    }

                    // A value of 0 passes this check. The index -1 then throws, the inner catch
                    // ignores it, and no row is highlighted, while the rank text below shows "-".
                    if (nUserTopRank < 0)
                    {
                        return;
                    }

                    try
                    {
                        this.prefabRankUnits[nUserTopRank - 1].SelectUserData();

                    }
                    catch
                    {
                    }
                }

                else if (topBgIndex == 1)
                {
                    for (int i = 0; i < this.topRankData.Count; i++)
                    {

                        this.prefabRankUnits[i].SetText(this.topRankData[i]);
                        if (i < 3)
                        {
                            this.prefabRankUnits[i].SetTopBackground(i);
                        }

                        if (i == 9)
                        {
                            this.prefabRankUnits[i].HideLine();
                        }
                    }

                    this.prefabRankUnits[12].SelectUserData();

                }

                if (nUserTopRank == 0)
                {
                    m_txtRank.text = "-";
                }

                else
                {
                    m_txtRank.text = nUserTopRank.ToString();
                }
            }
        }
        catch (Exception e)
        {
            MonoBehaviour.print(e);
        }
    }

    private void OnRankPrefabReset()
    {
        for (int i = 0; i < this.prefabRankUnits.Count; i++)
        {
            this.prefabRankUnits[i].DataReset();
        }
    }

    /// <summary>
    /// An empty list is ignored, so the previously stored list stays. Types other than 0 and 1 are
    /// dropped.
    /// </summary>
    private void OnRankData(int type, int userRank, List<string[]> data, int bgindx)
    {
        if (data.Count == 0)
        {
            return;
        }

        if (type == 0) // solo
        {
            this.soloBgIndex = bgindx;

            this.nUserRank = userRank;
            soloRankData = data;
        }

        else if (type == 1) // top
        {
            this.topBgIndex = bgindx;

            nUserTopRank = userRank;
            topRankData = data;
        }
    }

    /// <summary>
    /// Clears the manager's ranking, the rows, the score texts and both stored lists. Any exception
    /// is swallowed.
    /// </summary>
    private void RankDataReset()
    {
        try
        {
            Singleton<GameRankManager>.Instance.ResetRank();

            this.OnRankPrefabReset();

            RankUISet();

            m_txtRank.text = "-";
            m_txtTime.text = "";
            m_txtHit.text = "";
            m_txtMiss.text = "";
            m_txtTotal.text = "";
            m_txtPenalty.text = "";
            m_txtPenaltySymbol.text = "";


            // The ?. operator is needed because these lists stay null until OnRankData delivers
            // one.
            soloRankData?.Clear();
            topRankData?.Clear();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Setting FAIL makes this page, and a later PushRankData, treat the round as having no score.
    /// The solo ranking is then shown.
    /// </summary>
    public void BootRankShow()
    {
        m_txtRank.text = "-";
        m_txtTime.text = "";
        m_txtHit.text = "";
        m_txtMiss.text = "";
        m_txtTotal.text = "";
        m_txtPenalty.text = "";
        m_txtPenaltySymbol.text = "";

        PlayerData.FAIL = true;

        Singleton<GameRankManager>.Instance.SortRank();
        SelectTab(0);
    }
    
    /// <summary>
    /// Restarts the countdown. Timer sets m_nRet to 2 once sec seconds of frame time have passed.
    /// </summary>
    private void StartTimer(float sec)
    {
        if (CoTimer != null)
        {
            StopCoroutine(CoTimer);
        }

        CoTimer = StartCoroutine(Timer(sec));

    }

    private void StopTimer()
    {
        if (CoTimer != null)
        {
            StopCoroutine(CoTimer);
        }
    }

    private IEnumerator Timer(float sec)
    {

        float ft = 0.0f;


        while (ft < sec)
        {
            ft += Time.deltaTime;

            yield return null;
        }

        m_nRet = 2;
    }

    /// <summary>
    /// Reapplies the lowered positions of rows 10 to 14, shows the line bar and hides the lines
    /// under rows 9 and 14.
    /// </summary>
    private void RankUISet()
    {
        ScaleResetRankPrefabs(true);
        imgLineBar.SetActive(true);
        this.prefabRankUnits[9].HideLine();
        this.prefabRankUnits[14].HideLine();
    }

    private void SetSelectTabGameObjects()
    {
        m_goSelectTabs = new GameObject[3];
        m_goSelectTabsOn = new GameObject[3];
        m_goSelectTabsOff = new GameObject[3];

        for (int i = 0; i < 3; i++)
        {
            // For each of the three tabs, child 0 is its off image and child 1 its on image.
            m_goSelectTabs[i] = m_goResultObject.transform.Find("Rank Background/TabBackground/").GetChild(i).gameObject;
            m_goSelectTabsOn[i] = m_goSelectTabs[i].transform.GetChild(1).gameObject;
            m_goSelectTabsOff[i] = m_goSelectTabs[i].transform.GetChild(0).gameObject;

        }
    }

    /// <summary>
    /// Hides all three tabs, then shows only the chosen one, in its on or off state.
    /// </summary>
    private void SelectTab(int index, bool on)
    {
        for(int i=0; i<3; i++)
        {
            m_goSelectTabs[i].SetActive(false);
            m_goSelectTabsOn[i].SetActive(false);
            m_goSelectTabsOff[i].SetActive(false);
        }

        m_goSelectTabs[index].SetActive(true);

        if (on)
        {
            m_goSelectTabsOn[index].SetActive(true);
        }

        else
        {
            m_goSelectTabsOff[index].SetActive(true);
        }
    }

    /// <summary>
    /// Answer 11 closes the notice, reopens this page with its focus kept and resets the ranking.
    /// Answer 10 only reopens the page. Any other answer does nothing.
    /// </summary>
    private void NoticeButtonSelect(int select)
    {
        if (select == 11)
        {
            Singleton<NoticePage>.Instance.Close();
            SetActive(true, true);

            RankDataReset();
        }
       
        else if (select == 10)
        {
            SetActive(true, true);
        }
    }


    private IEnumerator StartTopAction()
    {
        animatorTop.Play("ResultTopAnimation", 0);

        m_goOverlayImage.SetActive(true);

        // Waiting one frame lets the animator enter the new state before it is checked. Otherwise
        // the loop could see the previous state and end at once.
        yield return null;

        // The loop ends when the animation reaches normalizedTime 1 or the animator leaves that
        // state.
        while (animatorTop.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ResultTopAnimation") && animatorTop.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }

        m_goOverlayImage.SetActive(false);

        yield break;

    }

}
