/*
 * Shows shot marks at touch points, using a fixed pool of 256 bullet objects created once under a
 * panel. StartA builds the pool and sizes it from the settings JSON. CreateShot converts a touch
 * into panel-centred coordinates for the platform and screen width, picks the pool slot from
 * PlayerData._nTouchCount, and styles the mark as a hit, a miss or an alternate image. Hit marks
 * are hidden again after 0.5 s by a coroutine, and AllClear resets the touch count and hides the
 * whole pool.
 */
using UnityEngine;
using System.Collections;

public class ShotPage : Singleton<ShotPage>
{
    GameObject _objShotPanel;

    int _nRet;

    GameObject _shotObjPrefab;
    WaitForSeconds waitForSeconds;

    GameObject[] _objShots;
    // Use this for initialization
    public void StartA()
    {
        _objShotPanel = GameObject.Find("Shot Group Panel");

        _shotObjPrefab = Resources.Load("Prefab/Bullet") as GameObject;
        // One cached wait object, reused by every hide coroutine.
        waitForSeconds = new WaitForSeconds(0.5f);

        // The pool size caps how many marks exist; CreateShot wraps its slot index through
        // PlayerData._nLimitShootCount.
        _objShots = new GameObject[256];

        for (int i = 0; i < _objShots.Length; i++)
        {
            _objShots[i] = Instantiate<GameObject>(_shotObjPrefab, _objShotPanel.transform);

            _objShots[i].SetActive(false);
            Transform objTransform = _objShots[i].transform;
            int nType = int.Parse(Singleton<SettingPage>.Instance.jsonConfig["type"].ToString());
            int nMoSize = int.Parse(Singleton<SettingPage>.Instance.jsonConfig["nMoSize"].ToString());
            // Mark scale is shotpointsize × 0.02 × 32 / nMoSize. Example: shotpointsize 60 and
            // nMoSize 32 give 1.2.
            float nSize2 = 32f / nMoSize;
            float nSize = int.Parse(Singleton<SettingPage>.Instance.jsonConfig["shotpointsize"].ToString()) * 0.02f * nSize2;
            objTransform.localScale = new Vector3(nSize, nSize, nSize);
            // Marks larger than 1 shrink child 1: type 1 uses 1.28 - size, type 0 uses 1.72 - size
            // and other types use 2 - size, never going below 0.2. Example: size 1.2 gives 0.08,
            // raised to 0.2, for type 1; 0.52 for type 0; and 0.8 otherwise.
            if (nSize > 1)
            {
                objTransform = objTransform.GetChild(1).transform;
                if (nType == 1)
                {
                    nSize = 1.28f - nSize;
                }
                else if (nType == 0)
                {
                    nSize = 1.72f - nSize;
                }
                else
                {
                    nSize = 2 - nSize;
                }
                if (nSize > 0.2f)
                {
                    objTransform.localScale = new Vector3(nSize, nSize, nSize);
                }
                else
                {
                    objTransform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                }
            }
        }
    }

    public void SetActive(bool bIsActive)
    {
        _objShotPanel.SetActive(bIsActive);
    }
    public bool GetActive()
    {
        return _objShotPanel.activeSelf;
    }
    public void Close()
    {
        SetActive(false);
    }
    /// <summary>
    /// Resets the touch count and hides every pooled mark, using the hide animation when _bIsResult
    /// is true. An exception, for example from a pool not yet built, is logged and ends the loop.
    /// </summary>
    public void AllClear(bool _bIsResult)
    {
        PlayerData._nTouchCount = 0;
        try
        {
            for (int i = 0; i < _objShots.Length; i++)
            {
                if (_bIsResult)
                    _objShots[i].GetComponent<BulletAni>().OnHide();
                else
                    _objShots[i].SetActive(false);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Places and shows one pooled mark. With _bIsPlay false the mark is only shown. Otherwise _n
    /// == 1 switches its image, a miss gets the miss colour, and a hit is hidden again after 0.5 s.
    /// </summary>
    public void CreateShot(bool _bIsPlay, bool _bIsHit, Vector3 vector3, int _n = 0)
    {
        Vector3 _v3Pos;
        // Windows screens wider than 1080 use the axis-swapping mapping (type 1), Android screens
        // wider than 1080 use a fixed 960, 540 centre (type 3), and everything else uses type 0.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Screen.width > 1080)
                _v3Pos = OnVector3Checker(vector3, 1);
            else
                _v3Pos = OnVector3Checker(vector3, 0);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            if (Screen.width > 1080)
                _v3Pos = OnVector3Checker(vector3, 3);
            else
                _v3Pos = OnVector3Checker(vector3, 0);
        }
        else
        {
            if (Screen.width > 1080)
                _v3Pos = OnVector3Checker(vector3, 0);
            else
                _v3Pos = OnVector3Checker(vector3, 0);
        }

        // Wraps the slot: once the count passes the limit, it restarts at 1. The slot index is
        // count - 1, so the count must already be between 1 and 256 here.
        if (PlayerData._nTouchCount > PlayerData._nLimitShootCount)
        {
            PlayerData._nTouchCount = 1;
        }

        if (_bIsPlay)
        {
            GameObject _objShot = _objShots[PlayerData._nTouchCount - 1];
            _objShot.transform.localPosition = _v3Pos;
            BulletAni _shotAni = _objShot.GetComponent<BulletAni>();
            _shotAni.OnShow();

            if (_n == 1)
                _shotAni.ChangeImage();
            else
            {
                if (!_bIsHit)
                    _shotAni.MissColor();
                else
                    HideShot(PlayerData._nTouchCount - 1);
            }
            _shotAni.SetText();

            _shotAni = null;
        }
        else
        {
            GameObject _objShot = _objShots[PlayerData._nTouchCount - 1];
            _objShot.transform.localPosition = _v3Pos;
            BulletAni _shotAni = _objShot.GetComponent<BulletAni>();
            _shotAni.OnShow();

            _shotAni = null;
        }
       
    }

    /// <summary>
    /// Converts a touch to coordinates relative to the panel centre. Type 0 subtracts half the
    /// screen, or a fixed 540, 960 on Android. Type 1 swaps the axes: on a 1920x1080 screen, touch
    /// (100, 200) becomes (-200 + 540, 100 - 960) = (340, -860). Type 2 subtracts half the screen,
    /// and types 3, 4 and any other value subtract a fixed 960, 540.
    /// </summary>
    private Vector3 OnVector3Checker(Vector3 vector3, int _nType)
    {
        Vector3 vector3Value;
        if (_nType == 0)
        {
            float _fW = 0;
            float _fH = 0;
            if (Application.platform == RuntimePlatform.Android)
            {
                _fW = 1080 * 0.5f;
                _fH = 1920 * 0.5f;
            }
            else
            {
                _fW = Screen.width * 0.5f;
                _fH = Screen.height * 0.5f;
            }

            vector3Value = new Vector3(vector3.x - _fW, vector3.y - _fH, 0);
        }
        else if (_nType == 1)
        {
            float _fW = Screen.width * 0.5f;
            float _fH = Screen.height * 0.5f;

            vector3Value = new Vector3(-vector3.y + _fH, vector3.x - _fW, 0);
        }
        else if (_nType == 2)
        {
            float _fW = Screen.width * 0.5f;
            float _fH = Screen.height * 0.5f;

            vector3Value = new Vector3(vector3.x - _fW, vector3.y - _fH, 0);
        }
        else if (_nType == 3)
        {
            float _fW = 960;
            float _fH = 540;

            vector3Value = new Vector3(vector3.x - _fW, vector3.y - _fH, 0);
        }
        else if (_nType == 4)
        {
            float _fW = 960;
            float _fH = 540;

            vector3Value = new Vector3(vector3.x - _fW, vector3.y - _fH, 0);
        }
        else
        {
            float _fW = 960;
            float _fH = 540;

            vector3Value = new Vector3(vector3.x - _fW, vector3.y - _fH, 0);
        }

        return vector3Value;
    }

    public void HideShot(int _nIndex)
    {
        StartCoroutine(CoHideShot(_nIndex));
    }

    /// <summary>
    /// The panel child index matches the pool index only while the pooled marks are the panel's
    /// only children, in creation order.
    /// </summary>
    IEnumerator CoHideShot(int _nIndex)
    {
        int _nTempIndex = _nIndex;
        yield return waitForSeconds;

        _objShotPanel.transform.GetChild(_nTempIndex).gameObject.SetActive(false);
    }
}
