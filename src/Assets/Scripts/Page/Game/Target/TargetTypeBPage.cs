/*
 * Runs a three-plate target layout in which each plate is a pair of scene objects: an up object at
 * index i and a down object at index i + 3. A hit swaps one for the other. StartA caches the
 * objects and the hit-test sprite, and it must run before StartShow, which raises all plates and
 * opens shooting. ShootChecker samples the hit-test sprite, TargetCheck maps the touch to one of
 * three horizontal bands, and after three hits StopGame shows CLEAR and sets the value Proc
 * returns to 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TargetTypeBPage : Singleton<TargetTypeBPage>
{
    Sprite spriteTarget;

    GameObject _objTarget;

    int _nTargetDownCount = 0;
    /// <summary>
    /// Per band: 1 once that plate is down. Only indices 0 to 2 are used, because TargetIndexCheck
    /// returns nothing higher.
    /// </summary>
    int[] _nTargetDowntArray = null;

    GameObject[] _objsTarget = null;
    
    Sprite[] _spritesWord;
    Sprite[] _spritesTarget;

    bool _bIsShootStart;

    int _nRet;
    public void StartA()
    {
        _objTarget = GameObject.Find("Target Type B");

        spriteTarget = Resources.Load<Sprite>(string.Format("Image/Target/TypeB/TargetIndex"));

        _objsTarget = new GameObject[6];
        for (int i = 0; i < _objsTarget.Length; i++)
        {
            _objsTarget[i] = GameObject.Find(string.Format("Type B {0}", i));
        }

        _nTargetDowntArray = new int[] { -1, -1, -1, -1, -1, -1 };
    }

    public void StartShow()
    {
        _nRet = 0;

        SetActive(true);

        _bIsShootStart = true;

        ResetTarget();
    }
    public void SetActive(bool bIsActive)
    {
        _objTarget.SetActive(bIsActive);
    }
    public bool GetActive()
    {
        return _objTarget.activeSelf;
    }
    public void Close()
    {
        SetActive(false);
    }

    /// <summary>
    /// Shows the three up objects, hides their down partners and clears the down flags.
    /// </summary>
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

    /// <summary>
    /// Splits the height from the top of a 1920-high space into three 640-high bands. Because the
    /// upper bound is + 641 and bands are checked in order, exactly 640 or 1280 falls into the
    /// lower-index band. Example: y 1000 gives 920, which is band 1.
    /// </summary>
    private int TargetIndexCheck(float _fY)
    {
        float[] _fTargetTypeAPosition = new float[] {
            0,
            640,
            1280
        };

        for (int i = 0; i < _fTargetTypeAPosition.Length; i++)
        {
            if (_fTargetTypeAPosition[i] <= _fY && _fY < _fTargetTypeAPosition[i] + 641)
            {
                return i;
            }
        }

        return -1;
    }

    private void DownCountChecker()
    {
        if (_nTargetDownCount == 3)
        {
            StopGame();
        }
    }

    private bool TargetCheck(Color color, Vector3 vector3)
    {
        if (0 < color.a)
        {
            int nTargetIndex = TargetIndexCheck(-vector3.y + 1920);

            // Any opaque pixel in a band whose plate is still up counts as a hit; this layout has
            // no side test.
            if (nTargetIndex > -1 && _nTargetDowntArray[nTargetIndex] != 1)
            {
                _nTargetDowntArray[nTargetIndex] = 1;

                // Swap the plate's up object for its down object at index + 3.
                _objsTarget[nTargetIndex].SetActive(false);

                _objsTarget[nTargetIndex + 3].SetActive(true);

                return true;
            }
            else
                return false;
        }
        else
            return false;
    }

    public void OnTouchEnded(float _fX, float _fY, bool show)
    {
        Vector3 _v3Pos = new Vector3(_fX, _fY, 0);
        OnTouchEnded(_v3Pos, show);
    }
    public void OnTouchEnded(Vector3 vector3, bool show)
    {
        ShootChecker(vector3, show);
    }

    /// <summary>
    /// Each touch while shooting is open counts as one hit or one miss; after the third hit
    /// DownCountChecker ends the round.
    /// </summary>
    public void ShootChecker(Vector3 vector3, bool show)
    {
        if (!_bIsShootStart) return;

        Color color = spriteTarget.texture.GetPixel((int)vector3.x, (int)vector3.y);
        
        if (TargetCheck(color, vector3))
        {
            PlayerData._nHitCount++;
            _nTargetDownCount++;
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

        DownCountChecker();
    }
    private void StopGame()
    {
        Singleton<OverlayPage>.Instance.SetActive(true);
        Singleton<OverlayPage>.Instance.SetText("CLEAR", 0);

        _bIsShootStart = false;

        _nRet = 1;
    }

    public int Proc()
    {
        return _nRet;
    }
}
