/*
 * Runs a six-plate layout in two rows, three upper plates and three lower ones; a hit plate is
 * marked down, given a down sprite and moved to its row's hit height. StartA caches the scene
 * objects, sprites and state arrays, and it must run before StartShow, which raises all plates and
 * opens shooting. ShootChecker samples the hit-test sprite at the touch, and TargetCheck picks a
 * plate by row and column. After six hits StopGame shows CLEAR and sets the value Proc returns to
 * 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TargetTypeCPage : Singleton<TargetTypeCPage>
{
    Sprite spriteTarget;

    GameObject _objTarget;

    int _nTargetDownCount = 0;

    int[] _nTargetDowntArray;

    /// <summary>
    /// Holds the plate index at its own slot for upper-row plates (0 to 2) and -1 elsewhere;
    /// _nDownArray does the same for the lower row (3 to 5).
    /// </summary>
    int[] _nUpArray = null;
    int[] _nDownArray = null;

    GameObject[] _objsTarget = null;
    Transform[] _transTarget = null;
    Image[] _imgsTarget = null;

    Sprite _spritesUpPlain;
    Sprite[] _spritesDownFace = null;

    bool _bIsShootStart;

    int _nRet;

    /// <summary>
    /// Row 0 holds each plate's x. Row 1 holds, in order, the y for the upper row, the lower row, a
    /// hit upper plate and a hit lower plate; the two trailing zeros are not read.
    /// </summary>
    float[,] _fTargetAPosition = new float[,] {
        {153, 417, 681, 403, 667, 931}, // x
        {-180.5f, -824.5f, -423.5f, -1066.5f, 0, 0} // y
    };



    /// <summary>
    /// Loads one shared up sprite and four down sprites; TargetCheck maps the six plates onto those
    /// four.
    /// </summary>
    private void TargetImageSetup()
    {
        _spritesUpPlain = Resources.Load<Sprite>("Image/Target/TypeC/UP");
        _spritesDownFace = new Sprite[4];

        for (int i = 0; i < 4; i++)
        {
            _spritesDownFace[i] = Resources.Load<Sprite>(string.Format("Image/Target/TypeC/DOWN_{0}", i + 1));
        }
    }

    public void StartA()
    {
        _objTarget = GameObject.Find("Target Type C");

        spriteTarget = Resources.Load<Sprite>(string.Format("Image/Target/TypeC/TargetIndex"));
        
        TargetImageSetup();

        _objsTarget = GameObject.FindGameObjectsWithTag("TypeC");
        _transTarget = new Transform[_objsTarget.Length];
        _imgsTarget = new Image[_objsTarget.Length];
        for (int i = 0; i < _objsTarget.Length; i++)
        {
            _transTarget[i] = _objsTarget[i].transform;
            _imgsTarget[i] = _objsTarget[i].GetComponent<Image>();
        }


        _nTargetDowntArray = new int[] { -1, -1, -1, -1, -1, -1 };

        _nUpArray = new int[] { -1, -1, -1, -1, -1, -1 };
        _nDownArray = new int[] { -1, -1, -1, -1, -1, -1 };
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
    /// Puts every plate up: plates 0 to 2 at the upper y and 3 to 5 at the lower y, each at its own
    /// x.
    /// </summary>
    private void ResetTarget()
    {
        _nTargetDownCount = 0;

        for (int i = 0; i < 6; i++)
        {
            _nTargetDowntArray[i] = -1;
            _nUpArray[i] = -1;
            _nDownArray[i] = -1;

            // Expects at least six objects tagged TypeC; indices 0 to 5 are read here.
            _imgsTarget[i].sprite = _spritesUpPlain;

            if (i < 3)
            {
                _transTarget[i].localPosition = new Vector3(_fTargetAPosition[0, i], _fTargetAPosition[1, 0]);
                _nUpArray[i] = i;
            }
            else
            {
                _transTarget[i].localPosition = new Vector3(_fTargetAPosition[0, i], _fTargetAPosition[1, 1]);
                _nDownArray[i] = i;
            }
        }
    }

    /// <summary>
    /// Picks a plate by touch x within the row given by touch y: above 1280 only plates 0 to 2 are
    /// checked, otherwise only 3 to 5. Each band is 144 wide and centred on the plate's x (153 - 72
    /// = 81). Example: x 400, y 1500 gives plate 1 (345..489).
    /// </summary>
    private int TargetIndexCheck(Vector3 vector3)
    {
        float[] _fTargetTypeAPosition = new float[] {
            81,
            345,
            609,
            331,
            595,
            859
        };

        for (int i = 0; i < _fTargetTypeAPosition.Length; i++)
        {
            if (vector3.y > 1280)
            {
                if (_fTargetTypeAPosition[i] <= vector3.x && vector3.x <= _fTargetTypeAPosition[i] + 144 && i < 3)
                {
                    return i;
                }
            }
            else
            {
                if (_fTargetTypeAPosition[i] <= vector3.x && vector3.x <= _fTargetTypeAPosition[i] + 144 && i > 2)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    private void DownCountChecker()
    {
        if (_nTargetDownCount == 6)
        {
            StopGame();
        }
    }

    private bool TargetCheck(Color color, Vector3 vector3)
    {
        if (0 < color.a)
        {
            int nTargetIndex = TargetIndexCheck(vector3);
            
            // Touch y above 1280 is the upper row. This is the same split TargetIndexCheck uses,
            // so the index found always belongs to the row being tested.
            if (vector3.y > 1280)
            {
                if (nTargetIndex > -1)
                {
                    if (_nTargetDowntArray[nTargetIndex] != 1)
                    {
                        if (_nUpArray[nTargetIndex] == nTargetIndex)
                        {
                            _nTargetDowntArray[nTargetIndex] = 1;
                            _imgsTarget[nTargetIndex].sprite = _spritesDownFace[nTargetIndex];
                            // An upper hit uses y slot 2, the hit height for the upper row.
                            _transTarget[nTargetIndex].localPosition = new Vector3(_fTargetAPosition[0, nTargetIndex], _fTargetAPosition[1, 2]);

                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
            {
                if (nTargetIndex > -1)
                {
                    if (_nTargetDowntArray[nTargetIndex] != 1)
                    {
                        if (_nDownArray[nTargetIndex] == nTargetIndex)
                        {
                            _nTargetDowntArray[nTargetIndex] = 1;
                            // Lower plates 3, 4 and 5 map to down sprites 3, 2 and 3, because
                            // indices above 3 take index - 2; this keeps the index inside the
                            // four-sprite array. Y slot 3 is the lower hit height.
                            _imgsTarget[nTargetIndex].sprite = _spritesDownFace[nTargetIndex > 3 ? nTargetIndex - 2 : nTargetIndex];
                            _transTarget[nTargetIndex].localPosition = new Vector3(_fTargetAPosition[0, nTargetIndex], _fTargetAPosition[1, 3]);

                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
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

    public void ShootChecker(Vector3 vector3, bool show)
    {
        if (!_bIsShootStart) return;
        
        // The touch position is used directly as texel coordinates in the hit-test texture, and
        // only alpha above 0 can count as a hit.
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

        // Checked after every touch, so the sixth hit ends the round at once.
        DownCountChecker();
    }
    private void StopGame()
    {
        Singleton<OverlayPage>.Instance.SetActive(true);
        Singleton<OverlayPage>.Instance.SetText("CLEAR", 0);

        _bIsShootStart = false;

        _nRet = 1;
    }

    /// <summary>
    /// Returns 0 while the round runs and 1 once all six plates are down.
    /// </summary>
    public int Proc()
    {
        return _nRet;
    }
}
