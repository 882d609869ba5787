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

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M) && Input.GetKeyDown(KeyCode.S))
        {
            Send("SM");
            return;
        }
        if (Input.GetKeyDown(KeyCode.M) && Input.GetKeyDown(KeyCode.L))
        {
            Send("LM");
            return;
        }
        for (int i = 0; i < _keys.Length; i++)
        {
            if (Input.GetKeyDown(_keys[i]))
            {
                Send(_keys[i].ToString());
            }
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
