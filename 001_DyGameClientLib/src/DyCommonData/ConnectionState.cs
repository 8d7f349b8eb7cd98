/*
 * States count from 0; MaxValue (5) equals the number of states before it.
 */
namespace DyCommonData
{
    //连接状态,按DyClientPeer.NextConnectionState的顺序
    public enum ConnectionState : byte
    {
        Disconnect,
        Connecting,
        LoadBalancing,
        Loading,
        GameServer,
        MaxValue
    }
}
