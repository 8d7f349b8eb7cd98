// Stands in for the DY game server: the load balancer on 127.0.0.1:5055 and one game server hosting ServerGameProcess per player.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using ExitGames.Client.Photon;
using DyCommonData;
using LiteNetLib;

public class GameServer
{
    public const int LoadBalancePort = 5055;
    public const string ServerName = "DyGameServer";
    public const byte CommandEvent = 1;

    public int GamePort;
    public GameStorage Storage = new GameStorage();

    private NetManager LoadBalancer;
    private NetManager Game;
    private Dictionary<NetPeer, ServerGameProcess> Sessions = new Dictionary<NetPeer, ServerGameProcess>();
    private Thread LoopThread;
    private volatile bool IsRunning;

    public void Start()
    {
        EventBasedNetListener lb = new EventBasedNetListener();
        lb.ConnectionRequestEvent += request => request.AcceptIfKey("DyLoadBalance");
        lb.PeerConnectedEvent += peer => Send(peer, new EventData
        {
            Code = (byte)L2CEventCode.EnterGameServer,
            Parameters = new Dictionary<byte, object>
            {
                { (byte)L2CParameterCode.ServerName, ServerName },
                { (byte)L2CParameterCode.ServerIP, "127.0.0.1" },
                { (byte)L2CParameterCode.ServerPort, GamePort.ToString() }
            }
        });
        lb.NetworkReceiveEvent += (peer, reader, channel, method) => OnRequest(peer, (OperationRequest)ProtocolCodec.Read(reader));

        EventBasedNetListener game = new EventBasedNetListener();
        game.ConnectionRequestEvent += request => request.AcceptIfKey(ServerName);
        game.PeerDisconnectedEvent += (peer, info) => StopSession(peer);
        game.NetworkReceiveEvent += (peer, reader, channel, method) => OnRequest(peer, (OperationRequest)ProtocolCodec.Read(reader));

        LoadBalancer = new NetManager(lb) { AutoRecycle = true, IPv6Enabled = false };
        Game = new NetManager(game) { AutoRecycle = true, IPv6Enabled = false };
        if (!LoadBalancer.Start(IPAddress.Loopback, IPAddress.IPv6Loopback, LoadBalancePort)
            || !Game.Start(IPAddress.Loopback, IPAddress.IPv6Loopback, 0))
        {
            LoadBalancer.Stop();
            throw new InvalidOperationException("GameServer: port " + LoadBalancePort + " is in use.");
        }
        GamePort = Game.LocalPort;
        lock (RankingDataSet.LockObject) RankingDataSet.Refresh(Storage.ReadRanking(), Storage.ReadLevelUserCount());
        IsRunning = true;
        LoopThread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
        LoopThread.Start();
    }

    public void Stop()
    {
        if (LoopThread == null) return;
        IsRunning = false;
        LoopThread.Join();
        LoopThread = null;
        LoadBalancer.Stop();
        Game.Stop();
    }

    //all ServerGameProcess calls run on this thread
    private void Loop()
    {
        while (IsRunning)
        {
            LoadBalancer.PollEvents();
            Game.PollEvents();
            foreach (ServerGameProcess session in new List<ServerGameProcess>(Sessions.Values)) session.Update();
            Thread.Sleep(20);
        }
        foreach (NetPeer peer in new List<NetPeer>(Sessions.Keys)) StopSession(peer);
    }

    private void OnRequest(NetPeer peer, OperationRequest request)
    {
        ServerGameProcess session;
        Sessions.TryGetValue(peer, out session);
        Dictionary<byte, object> p = request.Parameters;
        switch ((ClientOperationCode)request.OperationCode)
        {
            case ClientOperationCode.Login:
                if (session == null) StartSession(peer);
                break;
            case ClientOperationCode.Logout:
                if (session != null) session.Logout();
                break;
            case ClientOperationCode.ModifyInventory:
                if (session != null)
                    session.ParseCommand("BuyItem=" + p[(byte)ClientParameterCode.ClientID] + "," + p[(byte)ClientParameterCode.Item] + "," + p[(byte)ClientParameterCode.ItemQuantity]);
                break;
            case ClientOperationCode.RawRequest:
                if (session != null) session.ParseCommand((string)p[(byte)ClientParameterCode.RawRequest]);
                break;
            case ClientOperationCode.LogOnGameServer:
            case ClientOperationCode.LogOnLoadBalancing:
                Console.WriteLine("Log from " + peer.Address + ": " + p[(byte)ClientParameterCode.DebugLog]);
                break;
        }
        Send(peer, new OperationResponse { OperationCode = request.OperationCode, ReturnCode = 0 });
    }

    private void StartSession(NetPeer peer)
    {
        ServerGameProcess session = new ServerGameProcess();
        Storage.SetHooks(session);
        session.OnExportCommand += text => Send(peer, new EventData
        {
            Code = CommandEvent,
            Parameters = new Dictionary<byte, object> { { (byte)ClientParameterCode.RawRequest, text } }
        });
        Sessions[peer] = session;
        session.Start();
    }

    private void StopSession(NetPeer peer)
    {
        ServerGameProcess session;
        if (!Sessions.TryGetValue(peer, out session)) return;
        Sessions.Remove(peer);
        session.Stop();
    }

    private static void Send(NetPeer peer, object message)
    {
        peer.Send(ProtocolCodec.Write(message), DeliveryMethod.ReliableOrdered);
    }
}
