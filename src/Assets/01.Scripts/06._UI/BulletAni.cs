/*
 * Drives a bullet counter widget: it finds its "Anim", "Count Text" and "Wood Shot" children once,
 * then the public methods toggle them, set the count text from PlayerData._nShootCount and switch
 * the text color. Every entry point runs SetUI first when _bIsUI is false, so callers may use it
 * before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletAni : MonoBehaviour
{
    private GameObject _objAni;
    private GameObject _objText;
    private GameObject _objImage;

    private Image image;
    private Text text;

    private bool _bIsUI;

    void Start()
    {
        if (!_bIsUI)
            SetUI();
    }
    private void SetUI()
    {
        // Set before the Find calls so that later guards skip this lookup; the Image read here
        // sits on this object itself, not on a child.
        _bIsUI = true;
        _objAni = transform.Find("Anim").gameObject;
        _objText = transform.Find("Count Text").gameObject;
        _objImage = transform.Find("Wood Shot").gameObject;
        text = _objText.GetComponent<Text>();
        image = GetComponent<Image>();
    }

    private void DestroyAni()
    {
        if (!_bIsUI)
            SetUI();
        if (_objAni != null)
        {
            _objAni.SetActive(false);
        }
    }

    public void ChangeImage()
    {
        if (!_bIsUI)
            SetUI();
        // Swaps the count text for the child image and disables this object's own Image; AllHide
        // undoes the Image change but leaves both children hidden.
        _objText.SetActive(false);
        _objImage.SetActive(true);
        image.enabled = false;
    }

    public void AllHide()
    {
        if (!_bIsUI)
            SetUI();
        _objText.SetActive(false);
        _objImage.SetActive(false);
        image.enabled = true;
    }

    public void OnShow()
    {
        if (!_bIsUI)
            SetUI();
        gameObject.SetActive(true);
        _objAni.SetActive(true);
        // The animation child stays visible for 0.25 seconds, then DestroyAni hides it.
        Invoke("DestroyAni", 0.25f);
    }
    public void OnHide()
    {
        if (!_bIsUI)
            SetUI();
        text.text = "";
        gameObject.SetActive(false);
        // Resets the color to TextColor[0], undoing any MissColor change.
        text.color = GPUtils.HexToColor(GPUtils.TextColor[0]);
        _objAni.SetActive(false);
    }

    private void OnDisable()
    {
        if (!_bIsUI)
            SetUI();
        _objAni.SetActive(false);
    }

    public void SetText()
    {
        if (!_bIsUI)
            SetUI();
        text.text = PlayerData._nShootCount.ToString();
    }

    public void MissColor()
    {
        if (!_bIsUI)
            SetUI();

        text.color = GPUtils.HexToColor(GPUtils.TextColor[7]);
    }

    private void OnDestroy()
    {
        _objAni = null;
        _objText = null;
        _objImage = null;
        text = null;
        image = null;
    }
}
