/*
 * EnterGameServer, the only code, is 0.
 */
namespace DyCommonData
{
    //负载均衡服务器发给客户端的事件代码
    public enum L2CEventCode : byte
    {
        EnterGameServer
    }
}
