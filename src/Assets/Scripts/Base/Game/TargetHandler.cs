/*
 * Picks, for each round of a game, which target layout to show and on which display, then either
 * shows it locally or sends it to a networked device over UDP, and ends the game once the
 * configured number of rounds has run. Two queues hold pre-shuffled indices. GetShuffleIndex
 * dequeues from them and refills an empty one through ShuffleIndex, whose rules depend on
 * SettingPage.TargetType, SettingPage.DisplayType and the round counter _nNextCount. The
 * NextTarget coroutine drives each round and increments _nNextCount. ClearIndex resets the counter
 * and both queues, so the next refill takes the first-round path.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

public class TargetHandler : SingletonA<TargetHandler>
{
    /// <summary>
    /// Target layout indices 0 to 3 in the order they are queued; rebuilt on every refill of the
    /// game queue.
    /// </summary>
    private int[] _nArrayDefaultIndex;
    /// <summary>
    /// Display indices for one refill of the device queue: 0 is the local screen and 1..N are
    /// connected devices.
    /// </summary>
    private int[] _nArrayDefaultDeviceIndex;

    Queue<int> queueGameIndex;
    Queue<int> queueDeviceIndex;

    /// <summary>
    /// Rounds started since the last ClearIndex. It is compared with SettingPage.LoopCount to end
    /// the game, and ShuffleIndex reads it to choose the first-round order.
    /// </summary>
    public int _nNextCount;

    bool _bIsLock;

    bool _bisRunPushStart;

    private TargetHandler()
    {
        queueGameIndex = new Queue<int>();
        queueDeviceIndex = new Queue<int>();
    }

    /// <summary>
    /// Refills queue with one full cycle of indices: n == 0 fills target layouts and n == 1 fills
    /// displays. Each shuffle swaps every position with a randomly chosen position.
    /// </summary>
    private void ShuffleIndex(Queue<int> queue, int n)
    {
        int _nRand, _nTempValue;
        System.Random rand = new System.Random((int)DateTime.Now.Ticks);

        if (n == 0)
        {
            _nArrayDefaultIndex = null;
            _nArrayDefaultIndex = new int[] { 0, 1, 2, 3 };

            // TargetType 0 means random layout order; any other value queues 0, 1, 2, 3 in order.
            if (Singleton<SettingPage>.Instance.TargetType == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    _nRand = rand.Next(4); // 0, 1, 2, 3
                    _nTempValue = _nArrayDefaultIndex[i];

                    _nArrayDefaultIndex[i] = _nArrayDefaultIndex[_nRand];
                    _nArrayDefaultIndex[_nRand] = _nTempValue;
                }
            }

            for (int i = 0; i < 4; i++)
            {
                queue.Enqueue(_nArrayDefaultIndex[i]);
            }
        }
        else if (n == 1)
        {
            // First refill of a game with DisplayType 0: the local screen (0) always comes first,
            // followed by devices 1..N in random order. Example with 2 devices: 0, then 2, 1 or 1,
            // 2.
            if (_nNextCount == 0)
            {
                if (Singleton<SettingPage>.Instance.DisplayType == 0)
                {
                    // The device count is read from the UDP client's device table at refill time,
                    // so a device that connects later is only included from the next refill.
                    int nDeviceCount = Singleton<UdpSocketUnirx>.Instance.keyValuePair.Count;

                    _nArrayDefaultDeviceIndex = null;
                    _nArrayDefaultDeviceIndex = new int[nDeviceCount];

                    for (int i = 0; i < nDeviceCount; i++)
                    {
                        _nArrayDefaultDeviceIndex[i] = i + 1;
                    }

                    for (int i = 0; i < nDeviceCount; i++)
                    {
                        _nRand = rand.Next(nDeviceCount);
                        _nTempValue = _nArrayDefaultDeviceIndex[i];

                        _nArrayDefaultDeviceIndex[i] = _nArrayDefaultDeviceIndex[_nRand];
                        _nArrayDefaultDeviceIndex[_nRand] = _nTempValue;
                    }

                    queue.Enqueue(0);
                    for (int i = 0; i < nDeviceCount; i++)
                    {
                        queue.Enqueue(_nArrayDefaultDeviceIndex[i]);
                    }
                }
                else
                {
                    // Other display types use every display in fixed order 0..N; the +1 adds the
                    // local screen.
                    int nDeviceCount = Singleton<UdpSocketUnirx>.Instance.keyValuePair.Count + 1;

                    _nArrayDefaultDeviceIndex = null;
                    _nArrayDefaultDeviceIndex = new int[nDeviceCount];
                    for (int i = 0; i < nDeviceCount; i++)
                    {
                        _nArrayDefaultDeviceIndex[i] = i;
                    }

                    for (int i = 0; i < nDeviceCount; i++)
                    {
                        queue.Enqueue(_nArrayDefaultDeviceIndex[i]);
                    }
                }
            }
            else
            {
                // Later refills shuffle the local screen in with the devices instead of putting it
                // first, and they only shuffle when DisplayType is 0.
                int nDeviceCount = Singleton<UdpSocketUnirx>.Instance.keyValuePair.Count + 1;

                _nArrayDefaultDeviceIndex = null;
                _nArrayDefaultDeviceIndex = new int[nDeviceCount];

                for (int i = 0; i < nDeviceCount; i++)
                {
                    _nArrayDefaultDeviceIndex[i] = i;
                }

                if (Singleton<SettingPage>.Instance.DisplayType == 0)
                {
                    for (int i = 0; i < nDeviceCount; i++)
                    {
                        _nRand = rand.Next(nDeviceCount);
                        _nTempValue = _nArrayDefaultDeviceIndex[i];

                        _nArrayDefaultDeviceIndex[i] = _nArrayDefaultDeviceIndex[_nRand];
                        _nArrayDefaultDeviceIndex[_nRand] = _nTempValue;
                    }
                }

                for (int i = 0; i < nDeviceCount; i++)
                {
                    queue.Enqueue(_nArrayDefaultDeviceIndex[i]);
                }
            }
        }
    }

    /// <summary>
    /// Returns the next index for n (0 = target layout, 1 = display) and refills the matching queue
    /// when it is empty. Any other n returns -1 without touching the queues.
    /// </summary>
    public int GetShuffleIndex(int n)
    {
        if (n == 0)
        {
            if (queueGameIndex.Count <= 0)
            {
                ShuffleIndex(queueGameIndex, 0);
            }
            return queueGameIndex.Dequeue();
        }
        else if (n == 1)
        {
            if (queueDeviceIndex.Count <= 0)
            {
                ShuffleIndex(queueDeviceIndex, 1);
            }
            return queueDeviceIndex.Dequeue();
        }

        return -1;
    }

    /// <summary>
    /// Resets the round count and empties both queues, so the next game starts with fresh refills
    /// on the first-round path.
    /// </summary>
    public void ClearIndex()
    {
        _nNextCount = 0;

        if (queueGameIndex != null)
            queueGameIndex.Clear();
        if (queueDeviceIndex != null)
            queueDeviceIndex.Clear();
    }

    /// <summary>
    /// Coroutine run once per round. Example with LoopCount 3: calls with _nNextCount 0, 1 and 2
    /// each show a target, and the fourth call ends the game.
    /// </summary>
    public IEnumerator NextTarget()
    {
        // End of game: stop the timer and clear every device, then wait 1 s before pushing rank
        // data and 2 s more before switching to the result page.
        if (_nNextCount > Singleton<SettingPage>.Instance.LoopCount - 1)
        {
            _bIsLock = false;
            _bisRunPushStart = false;

            Singleton<GamePage>.Instance.StopTimer();

            AllClear();
            MainScript.eGAME_STATE = GAME_STATE.ALLCLEAR;
            yield return new WaitForSeconds(1f);

            Singleton<ResultPage>.Instance.PushRankData();
            yield return new WaitForSeconds(2f);

            MainScript.eGAME_STATE = GAME_STATE.RESULT;

            Singleton<GamePage>.Instance.Close();
            Singleton<OverlayPage>.Instance.Close();

            Singleton<ResultPage>.Instance.StartShow(0);
            // yield break skips the increment below, so _nNextCount keeps its end value until
            // ClearIndex runs.
            yield break;
        }
        else
        {
            // Both queues are dequeued together, so layouts and displays are paired round by round
            // even though their cycles (4 and N+1 long) differ in length.
            int _nTargetIndex = GetShuffleIndex(0);
            int _nDisplayIndex = GetShuffleIndex(1);

            // Display 0 is the local GamePage; any other display index goes to the device that
            // carries that index.
            if (_nDisplayIndex == 0)
            {
                Singleton<GamePage>.Instance.StartShow(false, _nTargetIndex);
            }
            else
            {
                NextTarget(_nDisplayIndex, _nTargetIndex);
            }
        }

        _nNextCount++;
    }

    /// <summary>
    /// Sends the start command (cmd 3, gindex = layout) to the first device whose _nIndex equals n.
    /// If no device matches, nothing is sent.
    /// </summary>
    void NextTarget(int n, int g)
    {
        int nCount = Singleton<UdpSocketUnirx>.Instance.keyValuePair.Count;

        for (int i = 0; i < nCount; i++)
        {
            DeviceInformation device = Singleton<UdpSocketUnirx>.Instance.keyValuePair.Values.ToList()[i];

            if (device._nIndex == n)
            {
                JObject _jObjGameStart = new JObject();
                {
                    _jObjGameStart.Add("cmd", 3);
                    _jObjGameStart.Add("gindex", g);
                }

                Singleton<UdpSocketUnirx>.Instance.UdpSend(device._sIP, _jObjGameStart.ToString());

                device = null;
                _jObjGameStart = null;

                return;
            }
            device = null;
        }
    }

    /// <summary>
    /// Calls AllClear on every registered device.
    /// </summary>
    public void AllClear()
    {
        int nCount = Singleton<UdpSocketUnirx>.Instance.keyValuePair.Count;

        for (int i = 0; i < nCount; i++)
        {
            DeviceInformation device = Singleton<UdpSocketUnirx>.Instance.keyValuePair.Values.ToList()[i];
            device.AllClear();
        }
    }

}
