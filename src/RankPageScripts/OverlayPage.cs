/*
 * Manages an overlay panel with an animated info text. StartA caches the panel, the text and its
 * animator, makes the text visible and centres the panel; the other methods show or hide the panel
 * and the text separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlayPage : Singleton<OverlayPage>
{

    GameObject _objOverlayPanel;
    Text _infoText;
    GameObject _objInfoText;

    Animator animator;

    public void StartA()
    {
        _objOverlayPanel = GameObject.Find("Overlay Panel");
        _infoText = _objOverlayPanel.transform.Find("Info Text").GetComponent<Text>();
        animator = _infoText.GetComponent<Animator>();
        _objInfoText = _infoText.gameObject;
        _objInfoText.SetActive(true);

        _objOverlayPanel.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Mode 2 plays the text animation at normal speed; any other value plays it at double speed.
    /// </summary>
    public void SetText(string _s, int _n)
    {
        if (_n == 2)
        {
            animator.speed = 1.0f;
        }
        else
        {
            animator.speed = 2.0f;
        }
        _infoText.text = _s;
    }

    public void SetActive(bool bIsActive)
    {
        _objOverlayPanel.SetActive(bIsActive);
    }

    public bool GetActive()
    {
        return _objOverlayPanel.activeSelf;
    }

    public void Close()
    {
        SetActive(false);
    }

    public void SetTextActive(bool bIsActive)
    {
        _objInfoText.SetActive(bIsActive);
    }

    public bool GetTextActive()
    {
        return _objInfoText.activeSelf;
    }

    public void TextClose()
    {
        SetTextActive(false);
    }
}
