// Stands in for ExitGames.Client.Photon (Photon client library): the messages, codes and listener DyClientPeer uses.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp }

    /// <summary>
    /// Connect is 0 and Disconnect 1 here, whereas Photon's StatusCode gives them 1024 and 1025.
    /// </summary>
    public enum StatusCode { Connect, Disconnect }

    public enum DebugLevel { Error }

    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnEvent(EventData eventData);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
    }
}
