/*
 * Shows a disconnect overlay with a spinning loading icon until the public IsHide flag becomes
 * true, then hides the overlay and stops the spin. In the Windows editor it hides the overlay at
 * once. ConnectChecked and CoLodingProgress both poll IsHide each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ConnectPanel : Singleton<ConnectPanel>
{
    /// <summary>
    /// Degrees per second about the z axis; at 60 fps, -600 turns the icon 10 degrees per frame.
    /// </summary>
    public float fSpeed = -600f;

    GameObject m_disconnectImage;
    GameObject m_lodingProgresstImage;

    public bool IsHide;

    IEnumerator enumerator_connect;
    IEnumerator enumerator_disconnect;
    IEnumerator coLoingProgress;

    public void StartA()
    {
        m_disconnectImage = GameObject.Find("UI Disconnect Image");
        m_lodingProgresstImage = m_disconnectImage.transform.Find("Loding Progress Image").gameObject;

        // The editor skips the waiting coroutines and hides the overlay straight away.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            ConnectSerialPort();
        }
        else
        {
            // Any earlier run of each coroutine is stopped first, so calling StartA again does not
            // leave two pollers running.
            if (enumerator_connect != null)
            {
                StopCoroutine(enumerator_connect);
            }
            enumerator_connect = ConnectChecked();
            StartCoroutine(enumerator_connect);

            if (coLoingProgress != null)
            {
                StopCoroutine(coLoingProgress);
            }
            coLoingProgress = CoLodingProgress();
            StartCoroutine(coLoingProgress);
        }
        LockCursor(true);
    }

    public void LockCursor(bool _lock)
    {
    }

    /// <summary>
    /// Waits one frame and then every frame until IsHide is true, then hides the overlay.
    /// </summary>
    IEnumerator ConnectChecked()
    {
        yield return null;

        while (!IsHide)
        {
            yield return null;
        }

        if (IsHide)
        {
            ConnectSerialPort();
        }
    }

    /// <summary>
    /// Mirror of ConnectChecked: it waits until IsHide is false and then shows the overlay.
    /// </summary>
    IEnumerator DisconnectChecked()
    {
        yield return null;

        while (IsHide)
        {
            yield return null;
        }

        if (!IsHide)
        {
            DisconnectSerialPort();
        }
    }

    /// <summary>
    /// Besides hiding the overlay, it stops the spinner and resets its rotation to zero.
    /// </summary>
    public void ConnectSerialPort()
    {
        if (m_disconnectImage.activeSelf)
        {
            m_disconnectImage.SetActive(false);
        }


        if (coLoingProgress != null)
        {
            StopCoroutine(coLoingProgress);
        }
        m_lodingProgresstImage.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Shows the overlay but does not restart the spinner.
    /// </summary>
    public void DisconnectSerialPort()
    {
        if (!m_disconnectImage.activeSelf)
        {
            m_disconnectImage.SetActive(true);
        }
    }

    IEnumerator CoLodingProgress()
    {
        yield return null;

        while (!IsHide)
        {
            m_lodingProgresstImage.transform.Rotate(0, 0, fSpeed * Time.deltaTime);
            yield return null;
        }
    }
}
