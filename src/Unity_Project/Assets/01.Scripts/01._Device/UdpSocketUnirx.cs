/*
 * Runs a UDP socket on one port: a thread-pool loop receives datagrams, and the main thread routes
 * each one by sender address to a registered DeviceInformation or to JSON parsing. A cmd 200
 * packet from an unknown sender spawns a device panel, places it in a three-column grid and stores
 * it in keyValuePair under its IP. Other packets from the server address go to the callback set by
 * OnCallbackCommadEnded. Sends pass through a Subject to the shared UdpClient. StartA must run
 * first, since it creates the dictionary, the Subject and the socket, and starts the local IP
 * lookup.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Newtonsoft.Json.Linq;

public class UdpSocketUnirx : Singleton<UdpSocketUnirx>
{
    private UdpClient _mUdpClient;
    private IDisposable _m_data_thread_Dispo;
    private bool _m_isAppQuitting;
    private Subject<UdpState> _m_OnSendUdpData;
    private int _nPort;
    public string _sThisIP { get; private set; }
    public string _sServerIP;
    private string _sBroadIP;
    public int _nDeviceIndex;
    public Dictionary<string, DeviceInformation> keyValuePair { get; private set;}
    private string _sPacketSourceIP;
    /// <summary>
    /// Index 0 is the loopback placeholder that GetThisIP waits to replace; index 1 is the initial
    /// value of the broadcast and server addresses, which UdpSend(string) checks to tell that no
    /// server is set.
    /// </summary>
    private string[] _sArrayIP = new string[2] { "127.0.0.1",  "" };

    public void StartA(int _nPort)
    {
        this._nPort = _nPort;
        _sThisIP = _sArrayIP[0];
        _sBroadIP = _sArrayIP[1];
        _sServerIP = _sArrayIP[1];

        keyValuePair = new Dictionary<string, DeviceInformation>();
        _m_isAppQuitting = false;
        _m_OnSendUdpData = new Subject<UdpState>();
        // The handler runs synchronously on whatever thread calls OnNext, and it sends through the
        // same UdpClient that the receive loop created.
        _m_OnSendUdpData.Subscribe(a =>
        {
            Byte[] sendBytes = Encoding.UTF8.GetBytes(a.UdpMsg);
            _mUdpClient.Send(sendBytes, sendBytes.Length, a.EndPoint);
        });
        UdpNetwork(_nPort);
        enumeratorLoopIPChecker = GetThisIP();
        StartCoroutine(enumeratorLoopIPChecker);
    }

    public void Close()
    {
        // Only sets the flag; the receive loop notices it once its blocking Receive returns or
        // throws.
        _m_isAppQuitting = true;
    }

    public void Quit()
    {
        _m_isAppQuitting = true;

        if (keyValuePair != null)
        {
            for (int i = 0; i < keyValuePair.Count; i++)
            {
                // Each registered device is told to quit before the receive subscription is
                // disposed and the socket closed.
                keyValuePair.Values.ToList()[i].Quit();
            }
        }
        // Closing the client makes a blocked Receive throw a SocketException, which the loop does
        // not log because the flag is already set.
        if (_m_data_thread_Dispo != null)
            _m_data_thread_Dispo.Dispose();
        if (_mUdpClient != null)
            _mUdpClient.Close();
    }

    private IEnumerator enumeratorLoopIPChecker;
    private IEnumerator enumeratorLoopServerChecker;

    private void UdpNetwork(int nPort)
    {
        // Receive blocks, so the loop runs on the thread pool; Publish and RefCount share that
        // single loop, and ObserveOnMainThread moves handling onto Unity's main thread, where the
        // dictionary and device objects are used.
        _m_data_thread_Dispo = Observable.Create<UdpState>(observer =>
        {
            try
            {
                _mUdpClient = new UdpClient(nPort);
            }
            catch (SocketException ex)
            {
                observer.OnError(ex);
                // If the port cannot be bound, the error reaches the subscriber and no receive
                // loop starts.
                return null;
            }

            IPEndPoint ip = null;
            _mUdpClient.EnableBroadcast = true;
            while (!_m_isAppQuitting)
            {
                try
                {
                    ip = null;
                    Byte[] receiveData = _mUdpClient.Receive(ref ip);
                    string receivedText = Encoding.UTF8.GetString(receiveData);
                    observer.OnNext(new UdpState(ip, receivedText));
                }
                catch (SocketException ex)
                {
                    if (!_m_isAppQuitting)
                        Debug.Log(string.Format("UDP data socket :: {0}", ex.ToString()));
                }
            }
            try
            {
                observer.OnCompleted();
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return null;
        }).SubscribeOn(Scheduler.ThreadPool)
        .Publish()
        .RefCount()
        .ObserveOnMainThread()
        .Subscribe(x =>
        {
            string string_data = x.UdpMsg;
            string ip = x.EndPoint.Address.ToString();
            // Datagrams from this machine's own address are ignored, so broadcasts it sends do not
            // come back to it.
            if (!_sThisIP.Equals(ip))
            {
                if (keyValuePair.ContainsKey(ip))
                    keyValuePair[ip].PacketChecker(string_data);
                else
                {
                    _sPacketSourceIP = ip;
                    // The sender is recorded before parsing because Packet only accepts a
                    // registration whose IP field matches the address it came from.
                    RePacket(string_data);
                }
            }
        }).AddTo(this);
    }

    private void RePacket(string a)
    {
        // Splits text that holds several objects back to back: "{a}{b}" goes to Packet as "{a}",
        // then RePacket runs again on "{b}". Parsing stops at any remainder that does not start
        // with '{'.
        if (a.Length > 0 && a[0].Equals('{'))
        {
            int count = a.IndexOf('}');
            if (count < 0)
                return;

            Packet(a.Substring(0, count + 1));
            if (count + 1 < a.Length)
            {
                a = a.Remove(0, count + 1);
                if (a.Length > 0)
                {
                    RePacket(a);
                }
            }
        }
    }
    #region ON WRITE DATA
    public delegate void OnCallbackCommand(string _sCmd);
    event OnCallbackCommand CallbackCommadEnded = null;
    /// <summary>
    /// Replaces any earlier handler, so only one listener gets forwarded server messages.
    /// </summary>
    public void OnCallbackCommadEnded(OnCallbackCommand onCallbackCommand)
    {
        CallbackCommadEnded = onCallbackCommand;
    }

    public void UdpSend(string _ip, string message)
    {
        try
        {
            IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Parse(_ip), _nPort);
            _m_OnSendUdpData.OnNext(new UdpState(remoteEndPoint, message));
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
        }
    }

    public void UdpSend(string _sMessage)
    {
        // Returns without sending while no server address has been set after StartA.
        if (_sServerIP.Equals(_sArrayIP[1]))
            return;
        try
        {
            IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Parse(_sServerIP), _nPort);
            _m_OnSendUdpData.OnNext(new UdpState(remoteEndPoint, _sMessage));
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
        }
    }

    IEnumerator GetThisIP()
    {
        _nDeviceIndex = 0;
        _sThisIP = _sArrayIP[0];
        _sBroadIP = _sArrayIP[1];

        while (_sThisIP.Equals(_sArrayIP[0]))
        {
            _sThisIP = GPUtils.GetLocalIP();
            int nLastCount = _sThisIP.LastIndexOf('.');
            _sBroadIP = string.Format("{0}.255", _sThisIP.Substring(0, nLastCount));
            yield return new WaitForSeconds(2f);
        }
    }

    #endregion

    #region READ DATA
    private void Packet(string msg)
    {
        JObject jObject;
        try
        {
            jObject = JObject.Parse(msg);
        }
        catch (Newtonsoft.Json.JsonException ex)
        {
            Debug.Log(ex);
            return;
        }
        int nCmd;
        // A registration needs cmd 200, an idx of zero or more, and an IP field that parses,
        // equals the sender address and is not yet registered; a packet that fails any of these is
        // dropped.
        if (jObject["cmd"] != null && int.TryParse(jObject["cmd"].ToString(), out nCmd) && nCmd == 200)
        {
            int nTempIndex;
            if (jObject["idx"] == null || !int.TryParse(jObject["idx"].ToString(), out nTempIndex) || nTempIndex < 0)
                return;
            if (jObject["IP"] == null)
                return;
            string sIP = jObject["IP"].ToString();
            IPAddress parsedIP;
            if (!IPAddress.TryParse(sIP, out parsedIP) || !sIP.Equals(_sPacketSourceIP) || keyValuePair.ContainsKey(sIP))
                return;

            GameObject a = Instantiate(DeviceSettingPanel.Instance._objDevicePrefab, DeviceSettingPanel.Instance._objSlaveDeviceRoot.transform);
            DeviceInformation b = a.AddComponent<DeviceInformation>();

            b._sIP = sIP;
            // An idx of 0 means the next free slot, so with two devices already registered the new
            // one gets index 3.
            if (nTempIndex == 0)
                nTempIndex = keyValuePair.Count + 1;
            b.SetIndex(nTempIndex);
            Sort(b);
            b.CheckNetwork();
            keyValuePair[sIP] = b;
        }
        else if (_sPacketSourceIP.Equals(_sServerIP) && CallbackCommadEnded != null)
        {
            CallbackCommadEnded(msg);
        }
    }
    #endregion

    public void DeleteDevice(string key)
    {
        keyValuePair.Remove(key);
        // The remaining devices are renumbered 1..n in dictionary enumeration order; their panels
        // are not moved here.
        for (int i = 0; i < keyValuePair.Count; i++)
        {
            keyValuePair.Values.ToList()[i].SetIndex(i + 1);
        }
    }
    public void GameEndSend()
    {
        for (int i = 0; i < keyValuePair.Count; i++)
        {
            keyValuePair.Values.ToList()[i].AllClear();
        }
    }

    public void SortDevice()
    {
        for (int i = 0; i < keyValuePair.Count; i++)
        {
            DeviceInformation a = keyValuePair.ElementAt(i).Value;
            Sort(a);
        }

        var temp = keyValuePair.OrderBy(pair => pair.Value._nIndex);
    }

    public void DestroySortDevice()
    {
        // Renumbers devices 1..n in enumeration order, updates each one through ChangeIndex and
        // moves its panel to the new grid slot.
        for (int i = 0; i < keyValuePair.Count; i++)
        {
            DeviceInformation a = keyValuePair.ElementAt(i).Value;
            int nNum = i + 1;
            a._nIndex = nNum;
            a.ChangeIndex(nNum);
            Sort(a);
        }
    }

    private void Sort(DeviceInformation device)
    {
        device.transform.localScale = new Vector3(1f, 1f, 1f);
        // Indices start at 1 and fill three columns per row, 355.5 apart, with rows 150 lower
        // each: index 5 gives temp 4, column 1, row 1, so position (0, 350).
        int temp = device._nIndex - 1;
        int nX = temp % 3;
        int nY = (int)Math.Truncate((double)temp / 3);
        device.transform.localPosition = new Vector3(-355.5f + (nX * 355.5f), 500 - (150 * nY), 0f);
    }
}

/// <summary>
/// Equality and hash code use only the endpoint address, so two states from the same IP are equal
/// whatever their port or message.
/// </summary>
public class UdpState : IEquatable<UdpState>
{
    public IPEndPoint EndPoint { get; set; }
    public string UdpMsg { get; set; }
    public UdpState(IPEndPoint ep, string udpMsg)
    {
        EndPoint = ep;
        UdpMsg = udpMsg;
    }

    public override int GetHashCode()
    {
        return EndPoint.Address.GetHashCode();
    }

    public bool Equals(UdpState s)
    {
        if (s == null)
            return false;

        return EndPoint.Address.Equals(s.EndPoint.Address);
    }
}
