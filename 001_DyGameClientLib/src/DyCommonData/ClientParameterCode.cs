/*
 * Byte keys 0 to 4 in declaration order; RawRequest is 3.
 */
namespace DyCommonData
{
    //客户端请求参数代码
    public enum ClientParameterCode : byte
    {
        ClientID,
        Item,
        ItemQuantity,
        RawRequest,
        DebugLog
    }
}
