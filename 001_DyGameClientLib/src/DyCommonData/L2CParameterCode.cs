/*
 * ServerName is 0, ServerIP 1 and ServerPort 2, by declaration order.
 */
namespace DyCommonData
{
    //负载均衡服务器发给客户端的事件参数代码
    public enum L2CParameterCode : byte
    {
        ServerName,
        ServerIP,
        ServerPort
    }
}
