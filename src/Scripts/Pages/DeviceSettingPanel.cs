/*
 * Runs a device settings panel that is shown by sliding it on screen, not by activating it. StartA
 * must run first to find the panel, its slave device root and the device prefab. StartShow sends
 * touch and key input to OnTouchEnded and OnKeyEnded. Close takes that input back and hides the
 * panel. A touch on the "Save Image" object, or the S or M key, closes this panel and opens
 * GameSettingPage.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class DeviceSettingPanel : Singleton<DeviceSettingPanel>
{
    private GameObject _objDeviceSettingPanel;
    public GameObject _objSlaveDeviceRoot { get; private set; }

    public GameObject _objDevicePrefab { get; private set; }

    private int _nRet;

    public bool Show { get; private set; }

    /// <summary>
    /// If either lookup fails, the transform access that follows throws.
    /// </summary>
    public void StartA()
    {
        _objDeviceSettingPanel = GameObject.Find("Device Setting Panel");
        _objSlaveDeviceRoot = _objDeviceSettingPanel.transform.Find("Slave Device Root").gameObject;
        _objDevicePrefab = Resources.Load("Prefab/Device Unit Text") as GameObject;
        _nRet = 0;
    }

    /// <summary>
    /// The panel stays active: showing moves it to local x 0 and hiding moves it to x 1080. Show
    /// records which state was set last.
    /// </summary>
    public void SetActive(bool bIsActive)
    {
        Show = bIsActive;

        if (bIsActive)
        {
            _objDeviceSettingPanel.transform.localPosition = new Vector3(0, 0, 0);
            return;
        }
        _objDeviceSettingPanel.transform.localPosition = new Vector3(1080, 0, 0);
    }

    public void StartShow()
    {
        // Reset first so Proc reports nothing until a new choice is made.
        _nRet = 0;

        SetActive(true);

        Singleton<ShotPage>.Instance.AllClear(true);
        Singleton<SensorData>.Instance.OnCallbackTouchEnded(OnTouchEnded);

        Singleton<SwitchData>.Instance.OnCallbackKeyEnded(OnKeyEnded);

    }

    public void Close()
    {
        SetActive(false);

        // Passing null removes this panel's handlers, so after closing, input no longer reaches
        // it.
        Singleton<SensorData>.Instance.OnCallbackTouchEnded(null);

        Singleton<SwitchData>.Instance.OnCallbackKeyEnded(null);
    }

    public bool GetActive()
    {
        return Show;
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
        // Every touch adds to PlayerData._nTouchCount, whether it hits an object or not.
        PlayerData._nTouchCount++;

        GameObject gameObject = GPUtils.GetCilckGameObject2D(vector3, Camera.main);
        // The shot marker is drawn at the touch point only when show is true, whatever the hit
        // test found.
        if (show)
        {
            Singleton<ShotPage>.Instance.CreateShot(false, false, vector3, 0);
        }

        if (gameObject != null)
        {
            SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);
            
            // Only an object named exactly "Save Image" leaves the panel. Any other hit only plays
            // the button sound.
            if (gameObject.name.Equals("Save Image"))
            {
                // Close runs before the settings page opens, so this panel's handlers are detached
                // first.
                Close();
                Singleton<GameSettingPage>.Instance.SetActive();
            }
            
        }

        else
        {
            SingletonA<AudioPlayer>.Instance.Play("MissA", "MissA1", false);
        }
    }

    public void OnKeyEnded(string _skey)
    {
        // Every key plays the button sound, including keys that do nothing.
        SingletonA<AudioPlayer>.Instance.Play("Etc", "Button", false);

        if (_skey.Equals("S"))
        {
            Close();

            Singleton<GameSettingPage>.Instance.SetActive();
        }
        else if (_skey.Equals("M"))
        {
            Close();
            Singleton<GameSettingPage>.Instance.SetActive();
        }
    }

    /// <summary>
    /// This is the polled result. Within this class, _nRet is only ever set to 0.
    /// </summary>
    public int Proc()
    {
        return _nRet;
    }

}
