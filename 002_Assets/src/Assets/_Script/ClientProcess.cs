/*
 * Connects the game to its server through a DyClientPeer and turns the peer's callbacks into state
 * the game can poll. Start creates the peer, subscribes to its events and connects. The command
 * methods use Peer without a null check, so Start must run before them; Update forwards to the
 * peer only once it exists. Reaching the game server sets Status to OverNickNameTime, the Login
 * response sets OverLoginTime, and a disconnect resets Status and sets IsDisconnect. Text events
 * from the server reach listeners through OnCommandReceived.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using DyGameClientLib;
using DyCommonData;

namespace DyGame
{
    public enum PlayerSystemProcedure
    {
        None,
        OverNickNameTime,
        OverLoginTime
    }

    //--- ServerProcess 與 DyClientPeer 之間的連線 ---
    public class ClientProcess : DyGameClientLib.ILogger
    {
        public delegate void EventCommandReceived(string Data);
        public event EventCommandReceived OnCommandReceived;

        public PlayerSystemProcedure Status = PlayerSystemProcedure.None;
        public bool IsDisconnect = false;

        private DyClientPeer Peer;

        public void Start(string ServerName)
        {
            Peer = new DyClientPeer(this);
            Peer.Connected += Peer_Connected;
            Peer.Disconnected += Peer_Disconnected;
            Peer.ReceiveEvent += Peer_ReceiveEvent;
            Peer.ReceiveResponse += Peer_ReceiveResponse;
            Peer.Connect(ServerName);
        }

        public void Update()
        {
            if (Peer != null) Peer.Update();
        }

        public void Login(string ID)
        {
            // TryParse leaves UserID at 0 for text that is not a number, so for example "abc"
            // still sends Login with ID 0.
            long UserID = 0;
            long.TryParse(ID, out UserID);
            Peer.Login(UserID);
        }

        public void Logout()
        {
            Peer.Logout();
        }

        public void LeaveRoom()
        {
            Peer.LeaveRoom();
        }

        public void Disconnect()
        {
            Peer.Disconnect();
        }

        public void SendLog(string Log)
        {
            Peer.SendLog(Log);
        }

        public void SendCommand(string Data)
        {
            Peer.SendPackage(Data);
        }

        //--- 進入遊戲伺服器 ---
        void Peer_Connected()
        {
            // A connection in any other state leaves Status unchanged.
            if (Peer.connectionState == ConnectionState.GameServer) Status = PlayerSystemProcedure.OverNickNameTime;
        }

        void Peer_Disconnected()
        {
            Status = PlayerSystemProcedure.None;
            IsDisconnect = true;
        }

        //--- 遊戲伺服器回應登入 ---
        void Peer_ReceiveResponse(OperationResponse Response)
        {
            // Any other response code leaves Status as it is.
            if (Response.OperationCode == (byte)ClientOperationCode.Login) Status = PlayerSystemProcedure.OverLoginTime;
        }

        void Peer_ReceiveEvent(EventData Data)
        {
            object Text;
            // Only events with a RawRequest parameter are passed on, and only while a handler is
            // attached; the rest are dropped.
            if (Data.Parameters.TryGetValue((byte)ClientParameterCode.RawRequest, out Text) && OnCommandReceived != null)
            {
                OnCommandReceived((string)Text);
            }
        }

        public void LogDebug(string message) { Debug.Log(message); }
        public void LogInfo(string message) { Debug.Log(message); }
        public void LogWarning(string message) { Debug.LogWarning(message); }
        public void LogError(string message) { Debug.LogError(message); }
    }
}
