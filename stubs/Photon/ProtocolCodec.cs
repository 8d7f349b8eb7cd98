// Stands in for Photon's wire protocol: requests, responses and events as plain type-tagged binary, shared with the server stand-in.
using System.Collections.Generic;
using LiteNetLib.Utils;

namespace ExitGames.Client.Photon
{
    public static class ProtocolCodec
    {
        const byte RequestKind = 1, ResponseKind = 2, EventKind = 3;

        public static NetDataWriter Write(object message)
        {
            NetDataWriter w = new NetDataWriter();
            if (message is OperationRequest request)
            {
                w.Put(RequestKind); w.Put(request.OperationCode); WriteParameters(w, request.Parameters);
            }
            else if (message is OperationResponse response)
            {
                w.Put(ResponseKind); w.Put(response.OperationCode); w.Put(response.ReturnCode);
                w.Put(response.DebugMessage != null);
                if (response.DebugMessage != null) w.Put(response.DebugMessage);
                WriteParameters(w, response.Parameters);
            }
            else
            {
                EventData eventData = (EventData)message;
                w.Put(EventKind); w.Put(eventData.Code); WriteParameters(w, eventData.Parameters);
            }
            return w;
        }

        public static object Read(NetDataReader r)
        {
            byte kind = r.GetByte();
            byte code = r.GetByte();
            if (kind == RequestKind)
                return new OperationRequest { OperationCode = code, Parameters = ReadParameters(r) };
            if (kind == ResponseKind)
            {
                OperationResponse response = new OperationResponse { OperationCode = code, ReturnCode = r.GetShort() };
                if (r.GetBool()) response.DebugMessage = r.GetString();
                response.Parameters = ReadParameters(r);
                return response;
            }
            return new EventData { Code = code, Parameters = ReadParameters(r) };
        }

        static void WriteParameters(NetDataWriter w, Dictionary<byte, object> parameters)
        {
            w.Put(parameters == null ? 0 : parameters.Count);
            if (parameters == null) return;
            foreach (KeyValuePair<byte, object> p in parameters)
            {
                w.Put(p.Key);
                // Only byte, int, long, bool and string values can be sent, and any other value,
                // null included, throws ArgumentException, whereas Photon's protocol also carries
                // null, short, float, double, arrays and hashtables.
                switch (p.Value)
                {
                    case byte b: w.Put((byte)'b'); w.Put(b); break;
                    case int i: w.Put((byte)'i'); w.Put(i); break;
                    case long l: w.Put((byte)'l'); w.Put(l); break;
                    case bool o: w.Put((byte)'o'); w.Put(o); break;
                    case string s: w.Put((byte)'s'); w.Put(s); break;
                    default: throw new System.ArgumentException("Type not serializable: " + p.Value);
                }
            }
        }

        static Dictionary<byte, object> ReadParameters(NetDataReader r)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            int count = r.GetInt();
            for (int n = 0; n < count; n++)
            {
                byte key = r.GetByte();
                switch ((char)r.GetByte())
                {
                    case 'b': parameters[key] = r.GetByte(); break;
                    case 'i': parameters[key] = r.GetInt(); break;
                    case 'l': parameters[key] = r.GetLong(); break;
                    case 'o': parameters[key] = r.GetBool(); break;
                    default: parameters[key] = r.GetString(); break;
                }
            }
            return parameters;
        }
    }
}
