/*
 * One row of the level settings: it holds a level's value, its step and its from–to range, and
 * shows them in child texts. SetName must run first, because it caches the child texts that every
 * other method writes to. Plus and minus change the value by the step. ValueUpdate then resets
 * this row's range and asks LevelSettingPage to refresh the row after it, so one change passes
 * down the rows.
 */
using UnityEngine;
using UnityEngine.UI;

// 레벨 설정 한 줄
public class PrefabSettingLevelData : MonoBehaviour
{
    Text _txtLevel, _txtValue, _txtRange;
    GameObject _objSelect;

    int _nLevel, _nValue, _nStep, _nFrom, _nTo;

    public void SetName(int n, int value, int step)
    {
        _txtLevel = transform.Find("Level Text").GetComponent<Text>();
        _txtValue = transform.Find("Level Value Text").GetComponent<Text>();
        _txtRange = transform.Find("Level Range Text").GetComponent<Text>();
        _objSelect = transform.Find("Select Image").gameObject;
        // Each row's plus and minus buttons get the row index in their names, so they differ
        // between rows; row 2, for example, gets "Level Value Plus 2".
        transform.Find("Level Value Plus").name = string.Format("Level Value Plus {0}", n);
        transform.Find("Level Value Minus").name = string.Format("Level Value Minus {0}", n);

        _nLevel = n;
        _nStep = step;
        // Rows count from 0, but the label counts from 1, so row 0 shows "LEVEL 1".
        _txtLevel.text = string.Format("LEVEL {0}", n + 1);
        SetValue(value);
    }

    public void SetRange(int from, int to)
    {
        _nFrom = from;
        _nTo = to;
        _txtRange.text = string.Format("{0} ~ {1}", from, to);
    }

    // 앞 줄의 값이 바뀌면 범위 시작 갱신 (마지막 줄은 자기 값부터)
    public void SetRangeUpdate()
    {
        if (_nLevel < 29)
        {
            SetRange(Singleton<LevelSettingPage>.Instance.GetLevelData(_nLevel - 1), _nTo);
        }
    }

    public int GetValue()
    {
        return _nValue;
    }

    public void Select(bool isOn)
    {
        _objSelect.SetActive(isOn);
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void UpValue()
    {
        SetValue(_nValue + _nStep);
        ValueUpdate();
    }

    public void DownValue()
    {
        SetValue(_nValue - _nStep);
        ValueUpdate();
    }

    void SetValue(int value)
    {
        _nValue = value;
        _txtValue.text = value.ToString();
    }

    void ValueUpdate()
    {
        // Below row 29, the range ends at the new value: with from 30 and value 40 it shows "30 ~
        // 40", and the next row is then refreshed. Row 29 instead makes its own value the start of
        // its range.
        if (_nLevel < 29)
        {
            SetRange(_nFrom, _nValue);
            Singleton<LevelSettingPage>.Instance.RangeUpdate(_nLevel + 1);
        }
        else
        {
            SetRange(_nValue, _nTo);
        }
    }
}
