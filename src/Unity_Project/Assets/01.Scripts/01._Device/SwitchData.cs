/*
 * Turns switch-box key presses into named commands for one callback. R, U and D are sent at once.
 * S, M and L wait for up to PAIR_TIME, so that M together with S or L, in the same frame or a
 * later one, is sent as SM or LM instead.
 */
using UnityEngine;

// 스위치 박스 : S, M, L, R, U, D, 동시에 누르면 SM, LM
public class SwitchData : Singleton<SwitchData>
{
    public delegate void OnCallbackKey(string _sKey);
    event OnCallbackKey CallbackKeyEnded = null;

    private KeyCode[] _keys = new KeyCode[] { KeyCode.S, KeyCode.M, KeyCode.L, KeyCode.R, KeyCode.U, KeyCode.D };

    public void OnCallbackKeyEnded(OnCallbackKey onCallbackKey)
    {
        CallbackKeyEnded = onCallbackKey;
    }

    // S, M, L 은 짝 키(SM, LM)가 다른 프레임에 들어올 수 있어 잠시 기다린 뒤 보낸다
    private const float PAIR_TIME = 0.08f;
    private string _sWaitKey = null;
    private float _fWaitTime = 0f;

    void Update()
    {
        // A waiting key counts as pressed again, so S from an earlier frame plus M now makes SM.
        // The pair check runs before anything else in the frame.
        bool bS = Input.GetKeyDown(KeyCode.S) || _sWaitKey == "S";
        bool bM = Input.GetKeyDown(KeyCode.M) || _sWaitKey == "M";
        bool bL = Input.GetKeyDown(KeyCode.L) || _sWaitKey == "L";
        if (bM && bS)
        {
            _sWaitKey = null;
            Send("SM");
            return;
        }
        if (bM && bL)
        {
            _sWaitKey = null;
            Send("LM");
            return;
        }
        _fWaitTime += Time.deltaTime;
        for (int i = 0; i < _keys.Length; i++)
        {
            if (Input.GetKeyDown(_keys[i]))
            {
                // A new key first sends any key already waiting. For example, S followed a frame
                // later by L sends S, and then L waits.
                SendWaitKey();
                if (i < 3)
                {
                    _sWaitKey = _keys[i].ToString();
                    _fWaitTime = 0f;
                }
                else
                {
                    Send(_keys[i].ToString());
                }
            }
        }
        // If no partner arrives within 0.08 seconds of the last S, M or L, the waiting key is sent
        // on its own.
        if (_fWaitTime >= PAIR_TIME)
        {
            SendWaitKey();
        }
    }

    void SendWaitKey()
    {
        if (_sWaitKey != null)
        {
            Send(_sWaitKey);
            _sWaitKey = null;
        }
    }

    void Send(string _sKey)
    {
        if (CallbackKeyEnded != null)
        {
            CallbackKeyEnded(_sKey);
        }
    }
}
