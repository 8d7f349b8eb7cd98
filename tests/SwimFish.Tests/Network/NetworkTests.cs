/*
 * Exercises the client networking stack against a GameServer running in this process, which the
 * constructor starts and Dispose stops. xUnit builds a new instance of the class for each test, so
 * each test gets its own server. Every test drives its client by polling: Pump calls an Update
 * method every 10 ms, the callbacks or Status record what came back, and the asserts then check
 * those records. Two tests go through DyClientPeer and its Connected and ReceiveResponse events.
 * The other two use ClientProcess, with its raw tab-separated command strings and its Status and
 * IsDisconnect flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using DyCommonData;
using DyGame;
using DyGameClientLib;
using ExitGames.Client.Photon;
using Xunit;

// ServerProcess's path to the game server: ClientProcess -> DyClientPeer -> Photon stand-in -> GameServer stand-in on 127.0.0.1.
public class NetworkTests : IDisposable
{
    GameServer Server = new GameServer();

    public NetworkTests()
    {
        Server.Start();
    }

    public void Dispose()
    {
        Server.Stop();
    }

    /// <summary>
    /// Pump checks done before each update, so a condition that already holds causes no update at
    /// all. It returns quietly after 10 seconds, so a stalled connection shows up as a failed
    /// assert afterwards, not as an exception here.
    /// </summary>
    static void Pump(Action update, Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 10000)
        {
            update();
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void PeerMovesFromLoadBalancerToGameServerAndLogsIn()
    {
        DyClientPeer peer = new DyClientPeer(new ClientProcess());
        List<ConnectionState> states = new List<ConnectionState>();
        List<byte> answered = new List<byte>();
        // Records the connection state at each Connected event; the expected two entries mean the
        // peer connects once to the load balancer and then again to the game server.
        peer.Connected += () => states.Add(peer.connectionState);
        peer.ReceiveResponse += response => answered.Add(response.OperationCode);

        peer.Connect("127.0.0.1");
        // The wait is for the first response, not for a state, so both Connected events must have
        // fired before the Login answer arrives.
        Pump(peer.Update, () => answered.Count > 0);

        Assert.Equal(new[] { ConnectionState.LoadBalancing, ConnectionState.GameServer }, states);
        Assert.Equal(new[] { (byte)ClientOperationCode.Login }, answered);
        peer.Dispose();
    }

    [Fact]
    public void RawLoginComesBackThroughOnCommandReceived()
    {
        ClientProcess client = new ClientProcess();
        string received = string.Empty;
        // Each command is appended with a tab after it, so the asserts below can match a whole
        // command such as LoginStatus=100 by its trailing tab.
        client.OnCommandReceived += Data => received += Data + "\t";

        client.Start("127.0.0.1");
        // The raw Login text is sent only after Status reaches OverLoginTime.
        Pump(client.Update, () => client.Status == PlayerSystemProcedure.OverLoginTime);
        client.SendCommand("Login=12345,Ticket");
        Pump(client.Update, () => received.Contains("SetUser="));

        Assert.Contains("LoginStatus=100\t", received);
        Assert.Contains("SetUser=12345,", received);
        client.Disconnect();
    }

    [Fact]
    public void RequestOutsideItsStateIsNotSent()
    {
        DyClientPeer peer = new DyClientPeer(new ClientProcess());
        List<byte> answered = new List<byte>();
        peer.ReceiveResponse += response => answered.Add(response.OperationCode);
        peer.Connect("127.0.0.1");
        Pump(peer.Update, () => answered.Count > 0);

        // LogOnLoadBalancing belongs to the load-balancing state; sent while the peer is on the
        // game server, it must get no answer, or its code would appear between Login and EnterRoom
        // below.
        peer.SendPackage(new OperationRequest
        {
            OperationCode = (byte)ClientOperationCode.LogOnLoadBalancing,
            Parameters = new Dictionary<byte, object> { { (byte)ClientParameterCode.DebugLog, "not here" } }
        });
        peer.EnterRoom();
        Pump(peer.Update, () => answered.Count > 1);

        Assert.Equal(new[] { (byte)ClientOperationCode.Login, (byte)ClientOperationCode.EnterRoom }, answered);
        peer.Dispose();
    }

    [Fact]
    public void ServerGoingAwayEndsInDisconnect()
    {
        ClientProcess client = new ClientProcess();
        client.Start("127.0.0.1");
        Pump(client.Update, () => client.Status == PlayerSystemProcedure.OverLoginTime);
        Assert.False(client.IsDisconnect);

        // Stops this test's server mid-test; the client must notice through its own Update calls
        // and end with Status reset to None.
        Server.Stop();
        Pump(client.Update, () => client.IsDisconnect);

        Assert.True(client.IsDisconnect);
        Assert.Equal(PlayerSystemProcedure.None, client.Status);
    }
}
