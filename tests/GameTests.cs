/*
 * Plays whole sessions with the keys and shots of Game, starting each test on the rules page,
 * where S leads to the ready page and Agree leads into the first course. The tests check the name
 * entry, a full run over the four courses with its result and saved rank, the clear and
 * change-shooter menus during a game, and a time-over ending.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Game
{
    [Fact]
    public void NameEnteredWithTheDialKeysPlaysTheGame()
    {
        Key("S");
        UnityEngine.UI.InputField field = Object("ShooterPanel/User InputField").GetComponent<UnityEngine.UI.InputField>();
        // The test expects M on the ready page to add J to the name, keeping at most 8 characters.
        string name = field.text + "J";
        Key("M");
        Assert.Equal(name.Substring(0, System.Math.Min(8, name.Length)), field.text);
        name = field.text;

        Agree();
        Assert.Equal(name, PlayerData.strName);
        Assert.True(Object("Game Panel").activeSelf);
    }

    [Fact]
    public void AllCoursesClearedShowTheTimeWithThePenaltyAndRankIt()
    {
        Key("S");
        Key("D");
        Key("D");
        Key("D");
        Key("S");
        // These are Agree's four keys, pressed one at a time so the STAND BY text can be read
        // before the 4 s run.
        Assert.Equal("STAND BY", Text("Overlay Panel/Info Text"));
        Host.Run(4f);

        foreach (GamePage.GAME_STATE course in new[] { GamePage.GAME_STATE.A, GamePage.GAME_STATE.B, GamePage.GAME_STATE.C, GamePage.GAME_STATE.D })
        {
            Assert.Equal(course, GamePage.eGAME_STATE);
            // Each course costs one miss, from the repeated first shot in ClearCourse, so 6+3+6+3
            // gives 18 hits and 4 misses.
            ClearCourse();
        }
        Assert.Equal(GAME_STATE.ALLCLEAR, State);
        Host.Run(3.5f);

        Assert.Equal(GAME_STATE.RESULT, State);
        Assert.Equal("18", Text("GameResult/Top Bar Image/Text Root/Hit Text"));
        Assert.Equal("4", Text("GameResult/Top Bar Image/Text Root/Miss Text"));
        Assert.Equal("+ 4.00", Text("GameResult/Top Bar Image/Text Root/Penalty Text"));
        // Expected time is whole milliseconds plus 1000 per miss: for a count of 10.5, 1050000 /
        // 100 = 10500, plus 4000 = 14500, shown as "14.50".
        int time = Mathf.RoundToInt(PlayerData._nTimerCount * 100000) / 100 + 4000;
        Assert.Equal(string.Format("{0:F2}", time * 0.001f), Text("GameResult/Top Bar Image/Text Root/Time Text"));
        // Rank 1, because the fresh start left no saved ranks.
        Assert.Equal("1", Text("GameResult/Top Bar Image/Text Root/Rank Text"));

        JObject rank = JObject.Parse(File.ReadAllText(Path.Combine(Output, "rank3001")));
        Assert.Equal(PlayerData.strName, (string)rank["solo"][0]["name"]);
        Assert.Equal(time, (int)rank["solo"][0]["time"]);
    }

    [Fact]
    public void ClearInTheGameMenuReturnsToTheReadyPage()
    {
        Key("S");
        Agree();
        Key("SM");
        Assert.Equal(GAME_STATE.READY, State);
        Assert.False(Object("Game Panel").activeSelf);
        Assert.False(Object("Timer Panel").activeSelf);
    }

    [Fact]
    public void TimeOverShowsAFailedResultThatIsNotRanked()
    {
        // Start deletes Output and then writes a config with a 5 s limit before the scene is
        // built.
        Start(fresh: true, settings: s => s["playTimeSec"] = 5);
        Key("S");
        Agree();
        Host.Run(3.2f);
        Assert.Equal(GAME_STATE.GAME, State);
        Assert.InRange(PlayerData._nTimerCount, 3.8f, 5f);
        // The extra 1.2 s passes the 5 s limit, so the run ends as failed and stays out of the
        // solo ranks.
        Host.Run(1.2f);

        Assert.Equal(GAME_STATE.RESULT, State);
        Assert.True(PlayerData.FAIL);
        Assert.Equal("-", Text("GameResult/Top Bar Image/Text Root/Time Text"));
        Assert.Empty((JArray)JObject.Parse(File.ReadAllText(Path.Combine(Output, "rank3001")))["solo"]);
    }

    [Fact]
    public void ChangeOfShooterTypesANameAndPlaysAgain()
    {
        Key("S");
        Agree();
        Keys("S", "R", "S");
        Assert.Equal(GAME_STATE.INPUT, State);
        Assert.True(Object("Player Input Panel").activeSelf);

        Host.Type("ZED");
        Host.Run(0.1f);
        Assert.Equal(GAME_STATE.GAME, State);
        Assert.Equal("ZED", PlayerData.strName);
    }

    [Fact]
    public void BackOnTheNamePageReturnsToTheReadyPage()
    {
        Key("S");
        Agree();
        Keys("S", "R", "S", "M");
        Assert.Equal(GAME_STATE.READY, State);
    }
}
