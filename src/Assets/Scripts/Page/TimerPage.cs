/*
 * Shows the elapsed play time on the timer panel. StartA finds the panel and its text, and
 * StartShow writes 0.00. SetUpText starts a coroutine that copies PlayerData._nTimerCount with two
 * decimals every frame while the panel is active, and the coroutine ends once the panel is hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TimerPage : Singleton<TimerPage>
{
    GameObject _objTimerPanel;
    Text _txtTimer;

    Coroutine coUpText;

    public void StartA()
    {
        _objTimerPanel = GameObject.Find("Timer Panel");
        _txtTimer = _objTimerPanel.transform.Find("Timer Text").GetComponent<Text>();
    }

    public void SetActive(bool bIsActive)
    {
        _objTimerPanel.SetActive(bIsActive);
    }

    public bool GetActive()
    {
        return _objTimerPanel.activeSelf;
    }

    public void StartShow()
    {
        _txtTimer.text = string.Format("{0:F2}", 0f);
    }

    // 보이는 동안 경과 시간 표시
    public void SetUpText()
    {
        // Any running coroutine is stopped first, so only one writes the text.
        if (coUpText != null)
        {
            StopCoroutine(coUpText);
        }
        coUpText = StartCoroutine(CoUpText());
    }

    IEnumerator CoUpText()
    {
        while (GetActive())
        {
            _txtTimer.text = string.Format("{0:F2}", PlayerData._nTimerCount);
            yield return null;
        }
    }

    public void Close()
    {
        SetActive(false);
    }
}
