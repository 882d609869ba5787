/*
 * Runs target course D: three standing targets side by side, each knocked down by one hit. StartA
 * must run first, to find the panel and its six child objects and to load the sprite used as a hit
 * mask. StartShow resets the targets and opens shooting. ShootChecker tests each shot against the
 * sprite's pixel alpha and the shot's column, and counts hits and misses in PlayerData. After
 * three hits it shows CLEAR and makes Proc return 1.
 */
using UnityEngine;

public class TargetTypeDPage : Singleton<TargetTypeDPage>
{
    Sprite spriteTarget;

    GameObject _objTarget;

    int _nTargetDownCount = 0;
    int[] _nTargetDowntArray = null;

    GameObject[] _objsTarget = null;

    bool _bIsShootStart;

    int _nRet;
    public void StartA()
    {
        _objTarget = GameObject.Find("Target Type D");

        spriteTarget = Resources.Load<Sprite>("Image/Target/TypeD/TargetIndex");

        // Objects 0 to 2 are the standing targets and 3 to 5 their fallen versions, so index i and
        // index i + 3 belong together.
        _objsTarget = new GameObject[6];
        for (int i = 0; i < _objsTarget.Length; i++)
        {
            _objsTarget[i] = GameObject.Find(string.Format("Type D {0}", i));
        }

        // One entry per column: -1 means standing and 1 means down.
        _nTargetDowntArray = new int[] { -1, -1, -1 };
    }

    public void StartShow()
    {
        // Proc returns 0 again until this run clears.
        _nRet = 0;

        SetActive(true);

        _bIsShootStart = true;

        ResetTarget();
    }
    public void SetActive(bool bIsActive)
    {
        _objTarget.SetActive(bIsActive);
    }
    public void Close()
    {
        SetActive(false);
    }

    private void ResetTarget()
    {
        _nTargetDownCount = 0;
        for (int i = 0; i < 3; i++)
        {
            _objsTarget[i].SetActive(true);
            _objsTarget[i + 3].SetActive(false);

            _nTargetDowntArray[i] = -1;
        }
    }

    // 세로 3줄 (360px)
    private int TargetIndexCheck(float _fX)
    {
        // Columns are 360 pixels wide, starting at x 0. So x 400 gives 1, while x below 0 or at
        // 1080 and above gives -1.
        for (int i = 0; i < 3; i++)
        {
            if (i * 360 <= _fX && _fX < i * 360 + 360)
            {
                return i;
            }
        }

        return -1;
    }

    private bool TargetCheck(Color color, Vector3 vector3)
    {
        int nTargetIndex = TargetIndexCheck(vector3.x);

        // A hit needs a visible pixel, a valid column and a column that is still standing, so a
        // second shot on a fallen column counts as a miss.
        if (0 < color.a && nTargetIndex > -1 && _nTargetDowntArray[nTargetIndex] != 1)
        {
            _nTargetDowntArray[nTargetIndex] = 1;

            _objsTarget[nTargetIndex].SetActive(false);
            _objsTarget[nTargetIndex + 3].SetActive(true);

            return true;
        }
        return false;
    }

    public void ShootChecker(Vector3 vector3, bool show)
    {
        if (!_bIsShootStart) return;

        // The shot's coordinates are used directly as texture pixel coordinates, truncated to
        // integers. GetPixel needs the texture to be readable.
        Color color = spriteTarget.texture.GetPixel((int)vector3.x, (int)vector3.y);

        if (TargetCheck(color, vector3))
        {
            PlayerData._nHitCount++;
            _nTargetDownCount++;
            // show only decides whether a shot mark and a sound appear; the counts change either
            // way.
            if (show)
            {
                Singleton<ShotPage>.Instance.CreateShot(true, true, vector3, 0);
                AudioPlayer.Instance.Play("HitG", "HitG2", false);
            }
        }
        else
        {
            PlayerData._nMissCount++;
            if (show)
            {
                Singleton<ShotPage>.Instance.CreateShot(true, false, vector3, 0);
                AudioPlayer.Instance.Play("MissB", "MissB1", false);
            }
        }

        // This is reached on the third hit of a run. StopGame clears _bIsShootStart, so later
        // shots are ignored.
        if (_nTargetDownCount == 3)
        {
            StopGame();
        }
    }

    private void StopGame()
    {
        Singleton<OverlayPage>.Instance.SetActive(true);
        Singleton<OverlayPage>.Instance.SetText("CLEAR", 0);

        _bIsShootStart = false;

        // Proc returns 1 from now until the next StartShow.
        _nRet = 1;
    }

    public int Proc()
    {
        return _nRet;
    }
}
