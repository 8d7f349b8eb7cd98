// Stands in for ExitGames.Client.Photon.PhotonPeer: one connection over LiteNetLib, callbacks delivered inside Service().
using System.Collections.Generic;
using LiteNetLib;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        private IPhotonPeerListener listener;
        private NetManager manager;
        private NetPeer server;

        /// <summary>
        /// The protocol argument is ignored in this stub, which always uses LiteNetLib; in Photon
        /// it chooses the transport.
        /// </summary>
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocol)
        {
            this.listener = listener;
        }

        //serverAddress is "host:port"; applicationName goes with the connection request
        public bool Connect(string serverAddress, string applicationName)
        {
            int split = serverAddress.LastIndexOf(':');
            int port;
            if (split < 0 || !int.TryParse(serverAddress.Substring(split + 1), out port)) return false;
            if (manager == null)
            {
                EventBasedNetListener events = new EventBasedNetListener();
                events.PeerConnectedEvent += peer => { if (peer == server) listener.OnStatusChanged(StatusCode.Connect); };
                events.PeerDisconnectedEvent += OnPeerDisconnected;
                events.NetworkReceiveEvent += OnReceive;
                events.NetworkErrorEvent += (endPoint, error) => listener.DebugReturn(DebugLevel.Error, " " + endPoint + " " + error);
                manager = new NetManager(events) { AutoRecycle = true, IPv6Enabled = false };
                if (!manager.Start())
                {
                    manager = null;
                    return false;
                }
            }
            server = manager.Connect(serverAddress.Substring(0, split), port, applicationName);
            return server != null;
        }

        public void Service()
        {
            if (manager == null) return;
            manager.PollEvents();
            if (server == null)
            {
                manager.Stop();
                manager = null;
            }
        }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            if (server == null || server.ConnectionState != ConnectionState.Connected) return false;
            OperationRequest request = new OperationRequest { OperationCode = customOpCode, Parameters = customOpParameters };
            // Sends at once in this stub; Photon queues the operation until Service or
            // SendOutgoingCommands runs.
            server.Send(ProtocolCodec.Write(request), sendReliable ? DeliveryMethod.ReliableOrdered : DeliveryMethod.Unreliable);
            return true;
        }

        public void Disconnect()
        {
            if (server != null) server.Disconnect();
        }

        private void OnPeerDisconnected(NetPeer peer, DisconnectInfo info)
        {
            if (peer != server) return;
            server = null;
            listener.OnStatusChanged(StatusCode.Disconnect);
        }

        private void OnReceive(NetPeer peer, NetPacketReader reader, byte channel, DeliveryMethod method)
        {
            object message = ProtocolCodec.Read(reader);
            if (message is OperationResponse) listener.OnOperationResponse((OperationResponse)message);
            else if (message is EventData) listener.OnEvent((EventData)message);
        }
    }
}
