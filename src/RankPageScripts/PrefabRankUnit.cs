/*
 * One row of the rank table. SetUI must run first: it keeps the top-rank sprites, caches the child
 * texts and images, and clears the row. SetText fills the columns from a record of seven strings.
 * The other methods mark the row as a top rank, as the player's own entry or as the best one, or
 * hide its divider.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 랭킹 한 줄
public class PrefabRankUnit : MonoBehaviour
{
    Text _txtRank, _txtName, _txtTime, _txtPenalty, _txtHit, _txtMiss, _txtTotal;

    Image _imgTop;
    GameObject _objSelect;
    GameObject _objLine;
    GameObject _objBest;

    Sprite[] _spriteTops;

    public void SetUI(Sprite[] spriteTops)
    {
        _spriteTops = spriteTops;

        _txtRank = transform.Find("Rank Text").GetComponent<Text>();
        _txtName = transform.Find("Name Text").GetComponent<Text>();
        _txtTime = transform.Find("Time Text").GetComponent<Text>();
        _txtPenalty = transform.Find("Penalty Text").GetComponent<Text>();
        _txtHit = transform.Find("Hit Text").GetComponent<Text>();
        _txtMiss = transform.Find("Miss Text").GetComponent<Text>();
        _txtTotal = transform.Find("Total Text").GetComponent<Text>();

        _imgTop = transform.Find("Top Image").GetComponent<Image>();
        _objSelect = transform.Find("Select Image").gameObject;
        _objLine = transform.Find("Line Image").gameObject;
        _objBest = transform.Find("Best Image").gameObject;

        DataReset();
    }

    // 순위, 이름, 시간(ms), 히트, 미스, 패널티(ms), 합계
    public void SetText(string[] ds)
    {
        _txtRank.text = ds[0];
        _txtName.text = ds[1];
        // Time and penalty arrive as whole milliseconds and are shown as seconds with two
        // decimals, so "1500" gives 1.50. The array needs seven entries, and these two entries
        // must parse as int, or the call throws.
        _txtTime.text = string.Format("{0:F2}", int.Parse(ds[2]) * 0.001f);
        _txtHit.text = ds[3];
        _txtMiss.text = ds[4];
        _txtPenalty.text = string.Format("{0:F2}", int.Parse(ds[5]) * 0.001f);
        _txtTotal.text = ds[6];
    }

    public void SetTopBackground(int n)
    {
        // n indexes the sprites passed to SetUI; an index outside them throws.
        _imgTop.sprite = _spriteTops[n];
        _imgTop.gameObject.SetActive(true);
    }

    public void SelectUserData()
    {
        _objSelect.SetActive(true);
    }

    public void HideLine()
    {
        _objLine.SetActive(false);
    }

    /// <summary>
    /// SetUI calls this, so a new row shows empty texts and only its divider line.
    /// </summary>
    public void DataReset()
    {
        _txtRank.text = "";
        _txtName.text = "";
        _txtTime.text = "";
        _txtPenalty.text = "";
        _txtHit.text = "";
        _txtMiss.text = "";
        _txtTotal.text = "";

        _imgTop.gameObject.SetActive(false);
        _objSelect.SetActive(false);
        _objLine.SetActive(true);
        _objBest.SetActive(false);
    }

    // 1위 강조 연출
    public IEnumerator StartBestAction()
    {
        // Shows the best mark for one second. The caller must run this through StartCoroutine for
        // the wait to happen.
        _objBest.SetActive(true);
        yield return new WaitForSeconds(1f);
        _objBest.SetActive(false);
    }
}
