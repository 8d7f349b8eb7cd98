/*
 * Codes count from 0 in declaration order, so Login is 4 and EndGameServer is 11; inserting a
 * member shifts every later code.
 */
namespace DyCommonData
{
    //客户端请求代码,每个状态可发送的请求在其Begin与End之间(DyClientPeer.CheckPackage)
    public enum ClientOperationCode : byte
    {
        BeginLoadBalancing,
        LogOnLoadBalancing,
        EndLoadBalancing,

        BeginGameServer,
        Login,
        Logout,
        EnterRoom,
        LeaveRoom,
        ModifyInventory,
        RawRequest,
        LogOnGameServer,
        EndGameServer
    }
}
