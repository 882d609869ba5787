/*
 * Shows the rules panel and turns a touch or key into a result code that the caller polls through
 * Proc: 1 to go on, 2 to go back, 3 to open settings. StartA must run first to find the panel.
 * StartShow then routes input here. Close only hides the panel.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class RulesPage : Singleton<RulesPage>
{
    private GameObject _objRulesPanel;

    private int _nRet;

    public void StartA()
    {
        _objRulesPanel = GameObject.Find("Rules Panel");

        _nRet = 0;
    }

    public void SetActive(bool bIsActive)
	{
        _objRulesPanel.SetActive(bIsActive);
	}

    public void StartShow()
    {
        _nRet = 0;

        SetActive(true);

        Singleton<ShotPage>.Instance.AllClear(true);
        Singleton<SensorData>.Instance.OnCallbackTouchEnded(OnTouchEnded);

        Singleton<SwitchData>.Instance.OnCallbackKeyEnded(OnKeyEnded);

    }

    public void Close()
    {
        SetActive(false);
    }

    public bool GetActive()
    {
        return _objRulesPanel.activeSelf;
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
        PlayerData._nTouchCount++;

        GameObject gameObject = GPUtils.GetCilckGameObject2D(vector3, Camera.main);

        if (gameObject != null)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

            // Touched objects are matched by tag, not by name. A hit without one of these tags
            // only plays the sound.
            if (gameObject.CompareTag("Next"))
            {
                _nRet = 1;
            }

            else if (gameObject.CompareTag("Back"))
            {
                _nRet = 2;
            }

            else if (gameObject.CompareTag("Setting"))
            {
                _nRet = 3;
            }
        }
        else
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
        }
        // Here the shot marker is drawn after the hit test and sound, at the touch point.
        if (show)
        {
            Singleton<ShotPage>.Instance.CreateShot(false, false, vector3, 0);

        }
    }

    public void OnKeyEnded(string _skey)
	{
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

        // M and SM both go back, and LM opens settings. Every other key only plays the sound.
        if (_skey.Equals("S"))
		{
            _nRet = 1;
		}
        else if(_skey.Equals("M"))
		{
            _nRet = 2;
        }
        else if (_skey.Equals("SM"))
        {
            _nRet = 2;
        }
        else if (_skey.Equals("LM"))
        {
            _nRet = 3;
        }
    }

    public int Proc()
    {
        return _nRet;
    }
}
