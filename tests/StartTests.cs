/*
 * Checks the state right after a fresh start: the rules page shown alone with the 60 s default,
 * the connect panel hidden, and which keys, key pairs and shots leave the rules page.
 */
using UnityEngine;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void StartShowsTheRulesPageAlone()
    {
        Assert.Equal(GAME_STATE.RULES, State);
        Assert.True(Object("Rules Panel").activeSelf);
        foreach (string panel in new[] { "ShooterPanel", "Game Panel", "GameResult", "Setting Panel", "Player Input Panel", "NoticeUIPanel", "Overlay Panel", "Timer Panel" })
            Assert.False(Object(panel).activeSelf, panel);
        Assert.Equal(60, PlayerData._nLimiteTimerCount);
    }

    [Fact]
    public void SensorUpHidesTheDisconnectImage()
    {
        Assert.True(Singleton<ConnectPanel>.Instance.IsHide);
        Assert.False(Object("UI Disconnect Image").activeSelf);
    }

    [Theory]
    [InlineData("S", GAME_STATE.READY)]
    [InlineData("M", GAME_STATE.RESULT)]
    [InlineData("LM", GAME_STATE.SETTING)]
    public void RulesPageKeys(string key, GAME_STATE next)
    {
        Key(key);
        Assert.Equal(next, State);
        Assert.False(Object("Rules Panel").activeSelf);
    }

    [Fact]
    public void BothKeysReadTogetherWhenTheyLandInNextFrames()
    {
        // L and M land in separate presses before one Run, yet they are read as the LM pair.
        Host.Press(KeyCode.L);
        Host.Press(KeyCode.M);
        Host.Run(0.1f);
        Assert.Equal(GAME_STATE.SETTING, State);
    }

    [Fact]
    public void ShotOnTheNextButtonGoesToTheReadyPage()
    {
        GameObject next = Object("Rules Panel/Next Button");
        // The tag and collider let a shot on the button be detected.
        next.tag = "Next";
        next.transform.localPosition = new Vector3(0, -700);
        next.AddComponent<BoxCollider2D>().size = new Vector2(200, 100);

        // y 960 misses the moved button; 260 is 960 minus its 700 offset, so that shot hits it.
        Shot(600, 960);
        Assert.Equal(GAME_STATE.RULES, State);
        Shot(600, 260);
        Assert.Equal(GAME_STATE.READY, State);
    }
}
