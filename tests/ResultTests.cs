/*
 * Plays several named runs in one process and checks the ranking on the result page. It covers
 * order by time, the marks on the current and top rows, the tab switch, reloading after a restart,
 * and the reset prompt for a ranking seeded straight into Output.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ResultTests : Game
{

    static GameObject RowObject(int i, string child) => Object("GameResult/Rank Root").transform.GetChild(i).Find(child).gameObject;

    // From a game under way: a new game by the given name (typed on the name page), with extra misses on its first course.
    static void Play(string name, int misses)
    {
        // S, R, S opens the name page from a game under way, and after typing, 4 s passes the
        // STAND BY.
        Keys("S", "R", "S");
        Host.Type(name);
        Host.Run(4f);
        for (int i = 0; i < misses; i++)
            Shot(540, 1900);
        for (int i = 0; i < 4; i++)
            ClearCourse();
        Host.Run(3.5f);
        Assert.Equal(GAME_STATE.RESULT, State);
    }

    [Fact]
    public void RanksListTheFastestFirstAndComeBackAfterARestart()
    {
        Key("S");
        Agree();
        Play("ALICE", 0);
        Key("S");
        Assert.Equal(GAME_STATE.READY, State);
        Key("S");
        Host.Run(4f);
        // BOB gets 7 misses against ALICE's 4 and is expected to rank second.
        Play("BOB", 3);

        Assert.Equal("2", Text("GameResult/Top Bar Image/Text Root/Rank Text"));
        Assert.Equal("ALICE", RowText(0, "Name Text"));
        Assert.Equal("BOB", RowText(1, "Name Text"));
        Assert.Equal("7", RowText(1, "Miss Text"));
        Assert.False(RowObject(0, "Select Image").activeSelf);
        Assert.True(RowObject(1, "Select Image").activeSelf);
        Assert.True(RowObject(0, "Top Image").activeSelf);

        Key("U");
        Assert.True(Object("GameResult/Rank Background/TabBackground").transform.GetChild(1).GetChild(1).gameObject.activeSelf);
        Assert.Equal("ALICE", RowText(0, "Name Text"));

        // Start without fresh keeps Output, so the ranks come back from rank3001; with no run just
        // played, no row is selected.
        Start();
        Key("M");
        Assert.Equal(GAME_STATE.RESULT, State);
        Assert.Equal("ALICE", RowText(0, "Name Text"));
        Assert.Equal("BOB", RowText(1, "Name Text"));
        Assert.False(RowObject(1, "Select Image").activeSelf);
    }

    static string RowText(int i, string child) => RowObject(i, child).GetComponent<UnityEngine.UI.Text>().text;

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 0)]
    public void BackAsksToResetTheRanking(bool ok, int left)
    {
        // A saved run in milliseconds: 12340 shows as "12.34", while the top bar shows "-" because
        // no run was played.
        JObject run = new JObject { { "name", "ALICE" }, { "time", 12340 }, { "hit", 18 }, { "miss", 0 }, { "penalty", 1000 }, { "index", 1 } };
        Directory.CreateDirectory(Output);
        File.WriteAllText(Path.Combine(Output, "rank3001"), new JObject { { "idx", 1 }, { "solo", new JArray(run) }, { "top", new JArray(run) } }.ToString());
        Start();
        Key("M");
        Assert.Equal("12.34", RowText(0, "Time Text"));
        Assert.Equal("-", Text("GameResult/Top Bar Image/Text Root/Time Text"));

        Keys("L", "S");
        Assert.Equal(GAME_STATE.NOTICE, State);
        Assert.Equal("WOULD YOU LIKE TO RESET THE RANKING?", Text("NoticeUIPanel/Short Notice/Short InfoText"));
        // R moves to the other answer, so S then keeps the ranking; without R, S clears it and
        // leaves an empty name in row 0.
        if (!ok)
            Key("R");
        Key("S");

        Assert.Equal(GAME_STATE.RESULT, State);
        Assert.False(Object("NoticeUIPanel").activeSelf);
        Assert.Equal(ok ? "" : "ALICE", RowText(0, "Name Text"));
        Assert.Equal(left, JObject.Parse(File.ReadAllText(Path.Combine(Output, "rank3001")))["solo"].Children().Count());
    }
}
