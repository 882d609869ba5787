/*
 * Drives the game as a state machine whose state is the static eGAME_STATE. Start loads ranks and
 * settings, preloads sounds, initializes each page singleton, routes UDP commands to GamePage,
 * hides the panels and opens the rules. Each Update polls the page for the current state through
 * its Proc code. On a code it knows, it closes that page and moves on through ShowRules,
 * ShowReady, ShowResult, StartGame or StopGame. The Show helpers set the state before opening
 * their page, so the next frame already polls the new page.
 */
using UnityEngine;

/// <summary>
/// Update has no case for NONE, ALLCLEAR or NOTICE, so no page is polled in those states.
/// </summary>
public enum GAME_STATE
{
    NONE,
    RULES,      // 규칙
    READY,      // 사수 준비 (이름)
    GAME,       // 게임중
    INPUT,      // 이름 입력 (키보드)
    RESULT,     // 결과, 랭킹
    SETTING,    // 설정
    ALLCLEAR,   // 모든 코스 클리어
    NOTICE      // 알림
}

public class MainScript : MonoBehaviour
{
    public const int UDP_PORT = 3001;

    /// <summary>
    /// Static so that it can be read without the component; Program prints it after each command.
    /// </summary>
    public static GAME_STATE eGAME_STATE;

    void Start()
    {
        // Rank data is loaded before ResultPage is set up; later lines show it through
        // BootRankShow.
        Singleton<GameRankManager>.Instance.LoadRankData();

        // 설정 (config, 게임, 레벨)
        Singleton<SettingPage>.Instance.StartA();

        SingletonA<AudioPlayer>.Instance.Load("Etc");
        SingletonA<AudioPlayer>.Instance.Load("MissA");
        SingletonA<AudioPlayer>.Instance.Load("MissB");
        SingletonA<AudioPlayer>.Instance.Load("HitG");

        Singleton<ShotPage>.Instance.StartA();
        Singleton<RulesPage>.Instance.StartA();
        Singleton<ShooterReadyPage>.Instance.StartA();
        Singleton<GamePage>.Instance.StartA();
        Singleton<TargetTypeAPage>.Instance.StartA();
        Singleton<TargetTypeBPage>.Instance.StartA();
        Singleton<TargetTypeCPage>.Instance.StartA();
        Singleton<TargetTypeDPage>.Instance.StartA();
        Singleton<TimerPage>.Instance.StartA();
        Singleton<OverlayPage>.Instance.StartA();
        Singleton<InputNamePage>.Instance.StartA();
        Singleton<NoticePage>.Instance.StartA();
        Singleton<ResultPage>.Instance.StartA();
        Singleton<ConnectPanel>.Instance.StartA();
        Singleton<DeviceSettingPanel>.Instance.StartA();
        Singleton<UdpSocketUnirx>.Instance.StartA(UDP_PORT);
        // Commands that the socket receives are passed to GamePage.CommandLine.
        Singleton<UdpSocketUnirx>.Instance.OnCallbackCommadEnded(Singleton<GamePage>.Instance.CommandLine);

        // 패널 숨김
        Singleton<ShooterReadyPage>.Instance.SetActive(false);
        Singleton<GamePage>.Instance.SetActive(false);
        Singleton<TargetTypeAPage>.Instance.Close();
        Singleton<TargetTypeBPage>.Instance.Close();
        Singleton<TargetTypeCPage>.Instance.Close();
        Singleton<TargetTypeDPage>.Instance.Close();
        Singleton<TimerPage>.Instance.Close();
        Singleton<OverlayPage>.Instance.Close();
        Singleton<InputNamePage>.Instance.Close();
        Singleton<NoticePage>.Instance.SetActive(false);
        Singleton<ResultPage>.Instance.SetActive(false);
        Singleton<SettingPage>.Instance.SetActive(false);
        Singleton<DeviceSettingPanel>.Instance.SetActive(false);

        Singleton<ResultPage>.Instance.BootRankShow();

        // Starting in RULES makes the first Update poll RulesPage.
        ShowRules();
    }

    void OnApplicationQuit()
    {
        // Stops the UDP socket when the application exits.
        Singleton<UdpSocketUnirx>.Instance.Quit();
    }

    void Update()
    {
        // In each state only the listed Proc codes act. Any other code leaves the state as it is,
        // and the same page is polled again next frame.
        switch (eGAME_STATE)
        {
            case GAME_STATE.RULES:
                // RULES: 1 opens the shooter ready page, 2 shows the results and 3 opens the
                // settings through SettingPage.StartShow(1). The rules page is closed first in
                // each case.
                switch (Singleton<RulesPage>.Instance.Proc())
                {
                    case 1:
                        Singleton<RulesPage>.Instance.Close();
                        ShowReady();
                        break;
                    case 2:
                        Singleton<RulesPage>.Instance.Close();
                        ShowResult();
                        break;
                    case 3:
                        Singleton<RulesPage>.Instance.Close();
                        eGAME_STATE = GAME_STATE.SETTING;
                        Singleton<SettingPage>.Instance.StartShow(1);
                        break;
                }
                break;

            case GAME_STATE.READY:
                // READY: 1 starts a game, 2 returns to the rules and 3 shows the results.
                switch (Singleton<ShooterReadyPage>.Instance.Proc())
                {
                    case 1:
                        Singleton<ShooterReadyPage>.Instance.Close();
                        StartGame();
                        break;
                    case 2:
                        Singleton<ShooterReadyPage>.Instance.Close();
                        ShowRules();
                        break;
                    case 3:
                        Singleton<ShooterReadyPage>.Instance.Close();
                        ShowResult();
                        break;
                }
                break;

            case GAME_STATE.GAME:
                switch (Singleton<GamePage>.Instance.Proc())
                {
                    case 1: // 시간 초과
                        // On time-out the game is stopped, FAIL is set, and only then is the run
                        // pushed to the rank data before the result page opens.
                        StopGame();
                        PlayerData.FAIL = true;
                        Singleton<ResultPage>.Instance.PushRankData();
                        ShowResult();
                        break;
                    case 3: // 클리어 (처음부터)
                        // A clear returns to the ready page without recording a result.
                        StopGame();
                        ShowReady();
                        break;
                    case 4: // 사수 변경
                        // A shooter change stops the game and asks for a name; INPUT code 1 then
                        // starts a fresh game.
                        StopGame();
                        eGAME_STATE = GAME_STATE.INPUT;
                        Singleton<InputNamePage>.Instance.StartShow();
                        break;
                }
                break;

            case GAME_STATE.INPUT:
                // INPUT: 1 starts a game with the new name, and 2 goes back to the ready page.
                switch (Singleton<InputNamePage>.Instance.Proc())
                {
                    case 1:
                        Singleton<InputNamePage>.Instance.Close();
                        StartGame();
                        break;
                    case 2:
                        Singleton<InputNamePage>.Instance.Close();
                        ShowReady();
                        break;
                }
                break;

            case GAME_STATE.RESULT:
                // RESULT: 1 goes to the ready page, and 2 goes to the rules.
                switch (Singleton<ResultPage>.Instance.Proc())
                {
                    case 1:
                        Singleton<ResultPage>.Instance.Close();
                        ShowReady();
                        break;
                    case 2:
                        Singleton<ResultPage>.Instance.Close();
                        ShowRules();
                        break;
                }
                break;

            case GAME_STATE.SETTING:
                // The level page is polled only while it is active, and its code 2 cancels the
                // settings. SettingPage is then polled in the same frame, and its code 1 returns
                // to the rules.
                if (Singleton<LevelSettingPage>.Instance.GetActive() && Singleton<LevelSettingPage>.Instance.Proc() == 2)
                {
                    Singleton<SettingPage>.Instance.Cancel();
                }
                if (Singleton<SettingPage>.Instance.Proc() == 1)
                {
                    ShowRules();
                }
                break;
        }
    }

    void ShowRules()
    {
        eGAME_STATE = GAME_STATE.RULES;
        Singleton<RulesPage>.Instance.StartShow();
    }

    void ShowReady()
    {
        eGAME_STATE = GAME_STATE.READY;
        Singleton<ShooterReadyPage>.Instance.StartShow();
    }

    void ShowResult()
    {
        eGAME_STATE = GAME_STATE.RESULT;
        Singleton<ResultPage>.Instance.StartShow();
    }

    // 새 게임 : 첫 타겟은 두 큐의 첫 자리 (한 번으로 셈)
    void StartGame()
    {
        // Counts, elapsed time and FAIL are reset, and each connected device's hit and miss totals
        // are zeroed, so the new run starts from zero on both sides.
        PlayerData.ResetPlayerData();
        PlayerData.FAIL = false;
        foreach (DeviceInformation device in Singleton<UdpSocketUnirx>.Instance.keyValuePair.Values)
        {
            device._nHitCount = 0;
            device._nMissCount = 0;
        }

        // ClearIndex must come before the two GetShuffleIndex calls. Only queue 0's index goes to
        // GamePage; queue 1's result is discarded.
        TargetHandler.Instance.ClearIndex();
        int nTargetIndex = TargetHandler.Instance.GetShuffleIndex(0);
        TargetHandler.Instance.GetShuffleIndex(1);
        TargetHandler.Instance._nNextCount = 1;

        eGAME_STATE = GAME_STATE.GAME;
        // The state is set before GamePage opens, so the next Update polls GamePage.
        Singleton<GamePage>.Instance.StartShow(true, nTargetIndex);
    }

    // 게임 중지, 디바이스 클리어
    void StopGame()
    {
        // Every exit from GAME (time-out, clear and shooter change) calls this before the state
        // changes. The timer stops before the pages close, and the devices are told last.
        Singleton<GamePage>.Instance.StopTimer();
        Singleton<GamePage>.Instance.Close();
        Singleton<OverlayPage>.Instance.Close();
        Singleton<TimerPage>.Instance.Close();
        Singleton<UdpSocketUnirx>.Instance.GameEndSend();
    }
}
