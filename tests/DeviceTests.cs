using System.Threading;
using UnityEngine;
using Xunit;

public class DeviceTests : Game
{
    static UdpSocketUnirx Udp => Singleton<UdpSocketUnirx>.Instance;

    static string Row(int i) => Object("Device Setting Panel/Slave Device Root").transform.GetChild(i).GetComponent<UnityEngine.UI.Text>().text;

    // As a display does, it says it is alive until it is seen (the master's socket may not be up yet).
    static void Register(string ip)
    {
        // Success is growth past the count taken here, so a second call waits for a new entry
        // rather than returning on the first one.
        int count = Udp.keyValuePair.Count;
        Until(() =>
        {
            if (Udp.keyValuePair.Count > count)
                return true;
            Send(ip, "{\"cmd\":200,\"idx\":0,\"IP\":\"" + ip + "\"}");
            return false;
        });
    }

    // Lets a packet that cannot be seen arrive, then runs the frame that delivers it.
    static void Deliver()
    {
        Thread.Sleep(200);
        Host.Frame();
    }

    [Fact]
    public void DisplaysRegisterAndTheSilentOneIsDropped()
    {
        Register("127.0.0.2");
        Register("127.0.0.3");
        Assert.Equal("1. 127.0.0.2", Row(0));
        Assert.Equal("2. 127.0.0.3", Row(1));

        // Neither a packet naming an IP other than its sender's nor cut-off JSON adds an entry, as
        // the count of two checks.
        Send("127.0.0.4", "{\"cmd\":200,\"idx\":0,\"IP\":\"127.0.0.5\"}");
        Send("127.0.0.2", "{\"cmd\":200");
        Deliver();
        Assert.Equal(2, Udp.keyValuePair.Count);

        // Six silent seconds pass, then only .3 speaks; five more leave it the single entry, at
        // index 1 although its packet carried idx 2.
        Host.Run(6f);
        Send("127.0.0.3", "{\"cmd\":200,\"idx\":2,\"IP\":\"127.0.0.3\"}");
        Deliver();
        Host.Run(5f);

        Assert.Equal(new[] { "127.0.0.3" }, Udp.keyValuePair.Keys);
        Assert.Equal(1, Udp.keyValuePair["127.0.0.3"]._nIndex);
        Assert.Equal("1. 127.0.0.3", Row(0));
        Assert.Equal(1, Object("Device Setting Panel/Slave Device Root").transform.childCount);
    }

    [Fact]
    public void ADisplayPlaysItsCourseAndItsHitsCount()
    {
        Register("127.0.0.2");
        Key("S");
        Agree();
        ClearCourse();
        Host.Run(0.1f);
        Assert.Equal(GamePage.GAME_STATE.WAIT, GamePage.eGAME_STATE);

        Send("127.0.0.2", "{\"cmd\":3,\"hit\":3,\"miss\":1}");
        Until(() => GamePage.eGAME_STATE == GamePage.GAME_STATE.C);
        ClearCourse();
        Send("127.0.0.2", "{\"cmd\":3,\"hit\":3,\"miss\":2}");
        Until(() => State == GAME_STATE.ALLCLEAR);
        Host.Run(3.5f);

        Assert.Equal(GAME_STATE.RESULT, State);
        Assert.Equal("18", Text("GameResult/Top Bar Image/Text Root/Hit Text"));
        Assert.Equal("5", Text("GameResult/Top Bar Image/Text Root/Miss Text"));
    }

    [Fact]
    public void ServerCommandsStartTheGameAndItsCourses()
    {
        Register("127.0.0.4");
        // The same start command is ignored from .5 and acted on from the address set as the
        // server IP.
        Udp._sServerIP = "127.0.0.2";
        Send("127.0.0.5", "{\"cmd\":0,\"gindex\":2}");
        Deliver();
        Assert.False(Object("Game Panel").activeSelf);

        Send("127.0.0.2", "{\"cmd\":0,\"gindex\":2}");
        Until(() => Object("Game Panel").activeSelf);
        Assert.Equal(GamePage.GAME_STATE.C, GamePage.eGAME_STATE);
        Assert.Equal("STAND BY", Text("Overlay Panel/Info Text"));

        Host.Run(4f);
        Send("127.0.0.2", "{\"cmd\":3,\"gindex\":3}");
        Until(() => GamePage.eGAME_STATE == GamePage.GAME_STATE.D);
    }
}
