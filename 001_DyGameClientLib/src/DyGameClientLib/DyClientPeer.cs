/*
 * Wraps a Photon UDP peer in a client that first joins a load-balancing server and then moves to a
 * game server. Callers call Connect, then call Update regularly so Photon can dispatch the
 * listener callbacks. Those callbacks change connectionState, which decides where incoming events
 * go and which outgoing requests CheckPackage lets through. When the load balancer sends
 * EnterGameServer, the client stores the target address and disconnects, and the disconnect
 * callback reconnects to that address. The connect callback then logs in again with the stored
 * user ID, and results reach the caller through the Connected, Disconnected, ReceiveEvent and
 * ReceiveResponse delegates.
 */
using ExitGames.Client.Photon;
using System;
using DyCommonData;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DyGameClientLib
{
    public class DyClientPeer : IDisposable , IPhotonPeerListener
    {
        /// <summary>
        /// One Photon peer is reused for both the load-balancer and the game-server connection.
        /// </summary>
        private PhotonPeer clientPeer;
        private ILogger myLogger;
        /// <summary>
        /// Saved by Login so the game-server login can resend it; BuyItem also sends it.
        /// </summary>
        private long myUserID;
        private int myPlayerID;
        /// <summary>
        /// Game-server target taken from the EnterGameServer event; serverName is passed as
        /// Photon's application name on reconnect.
        /// </summary>
        private string serverName;
        private string serverIP;
        private string serverPort;

        /// <summary>
        /// Drives event routing, request filtering and the choice of log code; it is changed only
        /// inside this class.
        /// </summary>
        public ConnectionState connectionState
        { get; private set; }

        /// <summary>
        /// These delegates are raised from Photon callbacks, so they run on the thread that calls
        /// Update.
        /// </summary>
        public Action Connected;
        public Action Disconnected;
        public Action<EventData> ReceiveEvent;
        public Action<OperationResponse> ReceiveResponse;


        public DyClientPeer(ILogger logger)
        {
            myLogger = logger;
            // The peer reports back to this object through IPhotonPeerListener.
            clientPeer = new PhotonPeer(this, ConnectionProtocol.Udp);
        }

        //释放内存方法
        public void Dispose()
        {
            myLogger = null;
            // Other members throw once clientPeer is set to null, so Dispose must be the last
            // call.
            clientPeer.Disconnect();
            clientPeer = null;
            GC.SuppressFinalize(this);
        }

        //Client循环方法
        public void Update()
        {
            // Sends queued requests and dispatches incoming callbacks; without regular calls no
            // state change, event or response arrives.
            clientPeer.Service();
        }

        //连接方法
        public void Connect()
        {
            Connect("localhost");
        }

        public void Connect(string ipAddress)
        {
            // Port 5055 and application DyLoadBalance are fixed; a true result only means the
            // attempt started, and the state moves on when OnStatusChanged reports Connect.
            bool isConnected = clientPeer.Connect(ipAddress + ":5055", "DyLoadBalance");
            if (isConnected)
            { connectionState = ConnectionState.Connecting; }
        }

        public void Disconnect()
        {
            clientPeer.Disconnect();
        }

        //发送登录数据
        public void Login(long userID)
        {
            // Stored before sending so EnterGameServer can resend the same ID after the move to
            // the game server.
            myUserID = userID;
            myPlayerID = (int)myUserID;
            OperationRequest operationRequest;
            operationRequest = new OperationRequest
            {
                OperationCode = (byte)ClientOperationCode.Login,
                Parameters = new Dictionary<byte, object>
                {
                    { (byte)ClientParameterCode.ClientID,userID }
                }
            };
            // The request is dropped without notice if the current state does not accept this
            // operation code.
            SendPackage(operationRequest);
        }

        public void Logout()
        {
            OperationRequest operationRequest;
            operationRequest = new OperationRequest
            {
                OperationCode = (byte)ClientOperationCode.Logout
            };
            SendPackage(operationRequest);
        }

        public void EnterRoom()
        {
            OperationRequest operationRequest;
            operationRequest = new OperationRequest
            {
                OperationCode = (byte)ClientOperationCode.EnterRoom
            };
            SendPackage(operationRequest);
        }

        public void LeaveRoom()
        {
            OperationRequest operationRequest;
            operationRequest = new OperationRequest
            {
                OperationCode = (byte)ClientOperationCode.LeaveRoom
            };
            SendPackage(operationRequest);
        }

        public void BuyItem(int itemID, int itemQuantity)
        {
            OperationRequest operationRequest;
            operationRequest = new OperationRequest
            {
                OperationCode = (byte)ClientOperationCode.ModifyInventory,
                Parameters = new Dictionary<byte, object>
                {
                    {(byte)ClientParameterCode.ClientID,myUserID },
                    {(byte)ClientParameterCode.Item,itemID },
                    {(byte)ClientParameterCode.ItemQuantity,itemQuantity }
                }
            };
            SendPackage(operationRequest);
        }

        public void SendPackage(OperationRequest operationRequest)
        {
            //先检查发送的请求消息是否合法,然后发送
            if (CheckPackage(operationRequest))
            {
                // Sent reliably and not awaited; replies arrive later through OnOperationResponse.
                clientPeer.OpCustom(operationRequest.OperationCode, operationRequest.Parameters, true);
            }

        }

        /// <summary>
        /// Wraps a raw string in the RawRequest operation, which still has to pass CheckPackage.
        /// </summary>
        public void SendPackage(string packageStream)
        {
            OperationRequest operationRequest;
            operationRequest = new OperationRequest
            {
                OperationCode = (byte)ClientOperationCode.RawRequest,
                Parameters = new Dictionary<byte, object>
                {
                    { (byte)ClientParameterCode.RawRequest,packageStream}
                }
            };
            SendPackage(operationRequest);
        }

        public void SendLog(string log)
        {
            byte operationCode;
            // The log code must match the server currently connected, otherwise CheckPackage would
            // reject it; in any other state the log is discarded.
            switch (connectionState)
            {
                case ConnectionState.LoadBalancing:
                    operationCode = (byte)ClientOperationCode.LogOnLoadBalancing;
                    break;
                case ConnectionState.GameServer:
                    operationCode = (byte)ClientOperationCode.LogOnGameServer;
                    break;
                case ConnectionState.Disconnect:
                default:
                    return;
            }

            OperationRequest operationRequest;
            operationRequest = new OperationRequest
            {
                OperationCode = operationCode,
                Parameters = new Dictionary<byte, object>
            {
                {(byte)ClientParameterCode.DebugLog,log}
            }
            };
            SendPackage(operationRequest);
        }

        #region IPhotonPeerListener的实现方法

        public void DebugReturn(DebugLevel level, string message)
        {
            //根据Debug等级打印信息
            myLogger.LogInfo(level.ToString() + message);
        }

        public void OnEvent(EventData eventData)
        {
            myLogger.LogDebug(string.Format("Receive EventData[Code = {0}] Connection[State = {1}].", eventData.Code, connectionState));
            // Load-balancer events are handled inside this class; game-server events are passed to
            // the caller.
            switch (connectionState)
            {
                case ConnectionState.LoadBalancing:
                    OnLoadBalanceEvent(eventData);
                    break;
                case ConnectionState.GameServer:
                    OnGameServerEvent(eventData);
                    break;
                case ConnectionState.Disconnect:
                case ConnectionState.Loading:
                default:
                    myLogger.LogWarning(string.Format("Connection[State = {0}] does not receive EventData[Code = {1}].",connectionState, eventData.Code ));
                    break;
            }
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            myLogger.LogDebug(string.Format("Received Response[OperationCode = {0}, DebugMessage = {1}].", operationResponse.OperationCode, operationResponse.DebugMessage));
            // Responses are forwarded in every state, unlike events.
            ReceiveResponse?.Invoke(operationResponse);
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
            myLogger.LogDebug(string.Format("OnStatusChanged : {0}", statusCode.ToString()));
            switch (statusCode)
            {
                case StatusCode.Connect:
                    HandleConnectStatus();
                    break;
                case StatusCode.Disconnect:
                    HandleDisconnectStatus();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 私有方法
        private void NextConnectionState()
        {
            // Moves to the next declared enum value, so the result depends on the order in which
            // ConnectionState is declared; reaching MaxValue wraps to Disconnect.
            connectionState = (ConnectionState)((byte)connectionState + 1);
            if (connectionState >= ConnectionState.MaxValue)
            {
                connectionState = ConnectionState.Disconnect;
            }
        }

        private void HandleConnectStatus()
        {
            // Each successful connect advances the state by one step.
            NextConnectionState();
            //如果是发送到游戏服务器，则立即进入游戏服务器
            if (connectionState == ConnectionState.GameServer)
            {
                // The game server needs its own login, so the saved user ID is sent again.
                EnterGameServer();
            }
            Connected?.Invoke();
        }
        private void HandleDisconnectStatus()
        {
            //如果是发送到游戏服务器，则立即连接服游戏服务器
            if (connectionState == ConnectionState.Loading)
            {
                // A disconnect while Loading is the planned move: the client reconnects to the
                // stored game server instead of reporting Disconnected.
                clientPeer.Connect(serverIP + ":" + serverPort, serverName);
            }
            else
            {
                // Any other disconnect resets the state and notifies the caller.
                connectionState = ConnectionState.Disconnect;
                Disconnected?.Invoke();
            }
        }

        private void OnLoadBalanceEvent(EventData eventData)
        {
            // Only EnterGameServer is acted on; other load-balancer event codes are ignored.
            L2CEventCode eventCode = (L2CEventCode)eventData.Code;
            switch (eventCode)
            {
                case L2CEventCode.EnterGameServer:
                    HandleEnterGameServerEvent(eventData);
                    break;
                default:
                    break;
            }
        }
        private void OnGameServerEvent(EventData eventData)
        {
            ReceiveEvent?.Invoke(eventData);
        }


        private void HandleEnterGameServerEvent(EventData eventData)
        {
            // Set before disconnecting so HandleDisconnectStatus recognises the move.
            this.connectionState = ConnectionState.Loading;
            // Each parameter must be present and a string, otherwise the indexer or the cast
            // throws.
            serverName=(string)eventData.Parameters[(byte)L2CParameterCode.ServerName];
            serverIP = (string)eventData.Parameters[(byte)L2CParameterCode.ServerIP];
            serverPort = (string)eventData.Parameters[(byte)L2CParameterCode.ServerPort];
            clientPeer.Disconnect();
        }
        private void EnterGameServer()
        {
            Login(myUserID);
        }

        private bool CheckPackage(OperationRequest operationRequest)
        {
            switch (connectionState)
            {
                case ConnectionState.LoadBalancing:
                    // The code must lie strictly between the Begin and End markers of the current
                    // server's range; for example, a code equal to BeginLoadBalancing is refused.
                    if (operationRequest.OperationCode <= (int)ClientOperationCode.BeginLoadBalancing
                        || operationRequest.OperationCode >= (int)ClientOperationCode.EndLoadBalancing)
                    { return false; }
                    break;
                case ConnectionState.GameServer:
                    if (operationRequest.OperationCode <= (int)ClientOperationCode.BeginGameServer
                        || operationRequest.OperationCode >= (int)ClientOperationCode.EndGameServer)
                    { return false; }
                    break;
                // No requests are sent while moving between servers or while disconnected.
                case ConnectionState.Loading:
                case ConnectionState.Disconnect:
                default:
                    return false;
            }
            return true;
        }
        #endregion
    }
}
