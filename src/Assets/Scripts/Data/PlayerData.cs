/// <summary>
/// Static score and timing state for the current run, shared by the pages. ResetPlayerData zeroes
/// the counts and elapsed time but leaves the limits, the name, the play flag and FAIL as they are.
/// </summary>
public static class PlayerData
{
    public static int _nTouchCount;
    public static int _nShootCount;
    public static int _nLimitShootCount;

    // 초 단위 경과 시간, 제한 시간
    public static float _nTimerCount;
    public static int _nLimiteTimerCount;

    public static bool _bIsPlay;

    public static int _nHitCount;
    public static int _nMissCount;

    public static string strName;

    public static bool FAIL;

    public static void ResetPlayerData()
    {
        _nTouchCount = 0;
        _nShootCount = 0;
        _nHitCount = 0;
        _nMissCount = 0;
        _nTimerCount = 0;
    }
}
