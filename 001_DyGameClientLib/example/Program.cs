/*
 * Drives one DyClientPeer through a scripted session, in order: connect through load balancing,
 * log in, enter a room, send a raw request, buy an item, leave, log out and disconnect. The peer
 * is a static field because Pump must reach it. Between steps, Pump calls peer.Update every 10 ms,
 * so Update runs only during those waits. The handlers attached before Connect print each
 * response's operation code and return code, and each event's RawRequest parameter.
 */
using System;
using System.Diagnostics;
using System.Threading;
using DyCommonData;
using DyGameClientLib;

namespace DyClientExample
{
    //DyClientPeer的用法:经负载均衡连接游戏服务器,登录,进出房间,购买道具,发送原始请求,打印返回的内容
    public class Program : ILogger
    {
        /// <summary>
        /// Debug messages are dropped, and every other level goes to the console.
        /// </summary>
        public void LogDebug(string message) { }
        public void LogInfo(string message) { Console.WriteLine(message); }
        public void LogWarning(string message) { Console.WriteLine("Warning: " + message); }
        public void LogError(string message) { Console.WriteLine("Error: " + message); }

        private static DyClientPeer peer;

        public static int Main(string[] args)
        {
            const long userID = 1001;
            peer = new DyClientPeer(new Program());
            peer.ReceiveResponse += response => Console.WriteLine("Response: " + (ClientOperationCode)response.OperationCode + " ReturnCode = " + response.ReturnCode);
            peer.ReceiveEvent += eventData => Console.WriteLine("Event: " + eventData.Parameters[(byte)ClientParameterCode.RawRequest]);
            // The first command-line argument is the server address; with no argument the peer
            // connects to 127.0.0.1.
            peer.Connect(args.Length > 0 ? args[0] : "127.0.0.1");
            // Waits up to 5000 ms and stops early once connectionState reaches GameServer; if the
            // state is anything else after the wait, the program exits with 1.
            Pump(5000, () => peer.connectionState == ConnectionState.GameServer);
            if (peer.connectionState != ConnectionState.GameServer)
            {
                Console.WriteLine("No game server: start stubs/GameServer first.");
                return 1;
            }
            peer.Login(userID);
            // These fixed waits only give replies time to arrive; nothing checks that a given
            // response came back before the next request.
            Pump(500, null);
            peer.EnterRoom();
            peer.SendPackage("Login=" + userID + ",ExampleTicket");
            Pump(1000, null);
            peer.BuyItem(1, 1);
            Pump(1000, null);
            peer.LeaveRoom();
            peer.Logout();
            Pump(500, null);
            peer.Disconnect();
            // The exit code is 0 whether or not the Disconnect state is reached within this
            // second.
            Pump(1000, () => peer.connectionState == ConnectionState.Disconnect);
            return 0;
        }

        /// <summary>
        /// Loops until the time is spent or done returns true; a null done always waits the full
        /// time. Pump(500, null), for example, makes at most about 50 Update calls, because each
        /// pass also sleeps 10 ms.
        /// </summary>
        private static void Pump(int milliseconds, Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds && (done == null || !done()))
            {
                peer.Update();
                Thread.Sleep(10);
            }
        }
    }
}
