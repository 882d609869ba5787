/*
 * Tracks one slave device in the list, identified by its IP. CheckNetwork starts a watchdog
 * coroutine. It removes the device and destroys its list entry once ten seconds pass without a
 * packet. PacketChecker reads incoming JSON: cmd 200 only refreshes the timer, while cmd 3 with
 * hit and miss also adds to the device totals and starts the next target. AllClear sends cmd 1
 * back over UDP.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

// 슬레이브 디바이스 ("Device Unit Text" 줄)
public class DeviceInformation : MonoBehaviour
{
    public string _sIP;
    public int _nIndex;
    public int _nHitCount;
    public int _nMissCount;

    float _fLastTime;
    Coroutine coCheckNetwork;

    public void SetIndex(int n)
    {
        _nIndex = n;
        ChangeIndex(n);
    }

    public void ChangeIndex(int n)
    {
        GetComponent<Text>().text = string.Format("{0}. {1}", n, _sIP);
    }

    public void CheckNetwork()
    {
        _fLastTime = Time.time;
        coCheckNetwork = StartCoroutine(CoCheckNetwork());
    }

    // 10초 동안 응답 없으면 삭제
    IEnumerator CoCheckNetwork()
    {
        // The loop waits one frame at a time. Each handled packet moves _fLastTime forward and so
        // extends the wait.
        while (Time.time - _fLastTime < 10f)
        {
            yield return null;
        }

        // Removal happens in order: the socket's list drops the entry, the rest are re-sorted, and
        // then this object is destroyed.
        Singleton<UdpSocketUnirx>.Instance.DeleteDevice(_sIP);
        Singleton<UdpSocketUnirx>.Instance.DestroySortDevice();
        Destroy(gameObject);
    }

    public void PacketChecker(string _sPacket)
    {
        JObject jObject;
        try
        {
            jObject = JObject.Parse(_sPacket);
        }
        catch (Newtonsoft.Json.JsonException ex)
        {
            Debug.Log(ex);
            return;
        }
        int nCmd;
        // Malformed JSON, a missing cmd and a non-numeric cmd are all ignored. Other cmd values
        // neither refresh the timer nor change the counts.
        if (jObject["cmd"] == null || !int.TryParse(jObject["cmd"].ToString(), out nCmd))
            return;

        if (nCmd == 200)
        {
            _fLastTime = Time.time;
        }
        // 코스 클리어 : 결과 합산 후 다음 타겟
        else if (nCmd == 3 && jObject["hit"] != null && jObject["miss"] != null)
        {
            _fLastTime = Time.time;
            // int.Parse throws if hit or miss is not an integer.
            _nHitCount += int.Parse(jObject["hit"].ToString());
            _nMissCount += int.Parse(jObject["miss"].ToString());
            StartCoroutine(TargetHandler.Instance.NextTarget());
        }
    }

    public void AllClear()
    {
        JObject jObject = new JObject();
        jObject.Add("cmd", 1);
        Singleton<UdpSocketUnirx>.Instance.UdpSend(_sIP, jObject.ToString());
    }

    public void Quit()
    {
        if (coCheckNetwork != null)
            StopCoroutine(coCheckNetwork);
    }
}
