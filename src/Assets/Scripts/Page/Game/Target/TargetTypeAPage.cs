/*
 * Runs one target layout with six plates in rows: three, chosen at random, start in the left
 * column and three in the right, and each plate moves to the other column when hit. StartA caches
 * the scene objects, sprites and state arrays, and it must run before StartShow, which shuffles
 * the plates and opens shooting. Each touch goes through ShootChecker: a hit-test sprite decides
 * whether the point lies on a plate, and TargetCheck maps it to a row and side. Hits and misses
 * update PlayerData, and after six hits StopGame shows CLEAR and sets the value that Proc returns
 * to 1.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TargetTypeAPage : Singleton<TargetTypeAPage>
{
    /// <summary>
    /// Hit-test sprite: its texture is sampled at the touch point, and only pixels with alpha above
    /// 0 count as being on a plate.
    /// </summary>
    Sprite spriteTarget;

    GameObject _objTarget;

    /// <summary>
    /// Shuffled plate order, used only inside ResetTarget.
    /// </summary>
    int[] _nTargetIndexArray = null;
    int _nTargetDownCount = 0;

    /// <summary>
    /// Per row: holds the row index when that plate starts on the left, and -1 otherwise.
    /// </summary>
    int[] _nLeftTargetArray = null;
    /// <summary>
    /// Per row: holds the row index when that plate starts on the right, and -1 otherwise.
    /// </summary>
    int[] _nRightTargetArray = null;
    /// <summary>
    /// Per row: 1 once the plate has been hit this round and -1 until then; this blocks a second
    /// hit on the same plate.
    /// </summary>
    int[] _nTargetDowntArray = null;

    GameObject[] _objsTarget = null;
    Transform[] _transTarget = null;
    Image[] _imgsTarget = null;

    Sprite[] _spritesLeftFace = null;
    Sprite[] _spritesRightFace = null;
    Sprite[] _spritesLeftPlain = null;
    Sprite[] _spritesRightPlain = null;

    bool _bIsShootStart;

    int _nRet;

    /// <summary>
    /// Row 0 holds the left and right column x (only the first two entries are read); row 1 holds
    /// each plate's y, indexed by plate.
    /// </summary>
    float[,] _fTargetAPosition = new float[,] {
        {395f, 670f, 0, 0, 0,0}, // x
        {-276f, -497f, -717f, -939f, -1158f, -1381f} // y
    };

    /// <summary>
    /// Loads six sprites per side and per state from Resources, one for each plate index.
    /// </summary>
    private void TargetImageSetup()
    {
        _spritesLeftFace = new Sprite[6];
        _spritesRightFace = new Sprite[6];
        _spritesLeftPlain = new Sprite[6];
        _spritesRightPlain = new Sprite[6];

        for (int i = 0; i < 6; i++)
        {
            _spritesLeftPlain[i] = Resources.Load<Sprite>(string.Format("Image/Target/TypeA/Face Plate/Target-A-Plate-Left-{0}", i + 1));
            _spritesRightPlain[i] = Resources.Load<Sprite>(string.Format("Image/Target/TypeA/Face Plate/Target-A-Plate-Right-{0}", i + 1));
            _spritesLeftFace[i] = Resources.Load<Sprite>(string.Format("Image/Target/TypeA/Plain Plate/Target-A-Plate-Left-{0}", i + 1));
            _spritesRightFace[i] = Resources.Load<Sprite>(string.Format("Image/Target/TypeA/Plain Plate/Target-A-Plate-Right-{0}", i + 1));
        }
    }

    public void StartA()
    {
        _objTarget = GameObject.Find("Target Type A");

        spriteTarget = Resources.Load<Sprite>(string.Format("Image/Target/TypeA/TargetIndex"));

        TargetImageSetup();

        // Plate index i refers to the i-th object returned for the tag, so transforms, images and
        // sprites are matched by that order.
        _objsTarget = GameObject.FindGameObjectsWithTag("TypeA");
        _transTarget = new Transform[_objsTarget.Length];
        _imgsTarget = new Image[_objsTarget.Length];
        for (int i = 0; i < _objsTarget.Length; i++)
        {
            _transTarget[i] = _objsTarget[i].transform;
            _imgsTarget[i] = _objsTarget[i].GetComponent<Image>();
        }

        // Filled with -1 here and refilled by ResetTarget on each StartShow.
        _nLeftTargetArray = new int[] { -1, -1, -1, -1, -1, -1 };
        _nRightTargetArray = new int[] { -1, -1, -1, -1, -1, -1 };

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
    /// Places the plates for a new round: shuffle 0..5, then send the first three shuffled indices
    /// left and the rest right. Example: order 4, 1, 5, 0, 2, 3 puts plates 4, 1 and 5 on the left
    /// and 0, 2 and 3 on the right, each keeping its own row y.
    /// </summary>
    private void ResetTarget()
    {
        System.Random random = new System.Random((int)DateTime.Now.Ticks);

        _nTargetIndexArray = Enumerable.Range(0, 6).ToArray();
        _nTargetDownCount = 0;
        int _nRand, _nTemp;
        for (int i = 0; i < 6; i++)
        {
            _nRand = random.Next(6);

            _nTemp = _nTargetIndexArray[i];
            _nTargetIndexArray[i] = _nTargetIndexArray[_nRand];
            _nTargetIndexArray[_nRand] = _nTemp;

            _nLeftTargetArray[i] = -1;
            _nRightTargetArray[i] = -1;
            _nTargetDowntArray[i] = -1;
        }

        for (int i = 0; i < 6; i++)
        {
            int _nSelectIndex = _nTargetIndexArray[i];
            if (i < 3)
            {
                _nLeftTargetArray[_nSelectIndex] = _nSelectIndex;
                _transTarget[_nSelectIndex].localPosition = new Vector3(_fTargetAPosition[0, 0], _fTargetAPosition[1, _nSelectIndex]);
                _imgsTarget[_nSelectIndex].sprite = _spritesLeftFace[_nSelectIndex];
            }
            else
            {
                _nRightTargetArray[_nSelectIndex] = _nSelectIndex;
                _transTarget[_nSelectIndex].localPosition = new Vector3(_fTargetAPosition[0, 1], _fTargetAPosition[1, _nSelectIndex]);
                _imgsTarget[_nSelectIndex].sprite = _spritesRightFace[_nSelectIndex];
            }
        }

        _nTargetIndexArray = null;
    }

    /// <summary>
    /// Maps a distance from the top of a 1920-high space to a row. Each band is 144 tall and
    /// centred on a plate's y magnitude (276 - 72 = 204 to 276 + 72 = 348 for row 0). Values in the
    /// gaps between bands return -1.
    /// </summary>
    private int TargetIndexCheck(float _fY)
    {
        float[] _fTargetTypeAPosition = new float[] {
            204,
            425,
            645,
            867,
            1086,
            1309
        };

        for (int i = 0; i < _fTargetTypeAPosition.Length; i++)
        {
            if (_fTargetTypeAPosition[i] <= _fY && _fY <= _fTargetTypeAPosition[i] + 144f)
            {
                return i;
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

    /// <summary>
    /// A hit needs an opaque hit-test pixel, a row band, a plate not yet down, and a touch on the
    /// same side as the plate (x above 540 is the right side). Example: x 700, y 1400 gives 1920 -
    /// 1400 = 520, which is row 1; it hits only if plate 1 is on the right.
    /// </summary>
    private bool TargetCheck(Color color, Vector3 vector3)
    {
        if (0 < color.a)
        {
            // Touch y counts up from the bottom, so it is turned into a distance from the top to
            // compare with the bands.
            int nTargetIndex = TargetIndexCheck(-vector3.y + 1920);

            if (vector3.x > 540)
            {
                if (nTargetIndex > -1)
                {
                    if (_nTargetDowntArray[nTargetIndex] != 1)
                    {
                        if (_nRightTargetArray[nTargetIndex] == nTargetIndex)
                        {
                            // The hit plate is marked down and moved to the left column. The side
                            // arrays are left unchanged, so the down flag alone stops it from
                            // counting again.
                            _nTargetDowntArray[nTargetIndex] = 1;
                            _imgsTarget[nTargetIndex].sprite = _spritesLeftPlain[nTargetIndex];
                            _transTarget[nTargetIndex].localPosition = new Vector3(_fTargetAPosition[0, 0], _fTargetAPosition[1, nTargetIndex]);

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
                        if (_nLeftTargetArray[nTargetIndex] == nTargetIndex)
                        {
                            // Mirror of the right-side case: a hit plate on the left moves to the
                            // right column.
                            _nTargetDowntArray[nTargetIndex] = 1;
                            _imgsTarget[nTargetIndex].sprite = _spritesRightPlain[nTargetIndex];
                            _transTarget[nTargetIndex].localPosition = new Vector3(_fTargetAPosition[0, 1], _fTargetAPosition[1, nTargetIndex]);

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

    /// <summary>
    /// Every touch while shooting is open counts as exactly one hit or one miss; show only controls
    /// the shot mark and the sound.
    /// </summary>
    public void ShootChecker(Vector3 vector3, bool show)
    {
        if (!_bIsShootStart) return;

        // The touch position is used directly as texel coordinates in the hit-test texture.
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
    /// <summary>
    /// Shows CLEAR, stops later touches from counting and sets the result that Proc reports.
    /// </summary>
    private void StopGame()
    {
        Singleton<OverlayPage>.Instance.SetActive(true);
        Singleton<OverlayPage>.Instance.SetText("CLEAR", 0);

        _bIsShootStart = false;

        _nRet = 1;
    }

    /// <summary>
    /// Returns 0 while the round runs and 1 after all six plates are down; StartShow sets it back
    /// to 0.
    /// </summary>
    public int Proc()
    {
        return _nRet;
    }
}
