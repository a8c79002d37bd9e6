using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace util
{
    /// <summary>What SetVID/SendEvent pack into WM_COPYDATA: nType 1001 SV, 1002 event, 1004/1005 alarm set/clear.</summary>
    [Serializable]
    public class DATA_SEND
    {
        public int nType;
        public int nID;
        public string strValue;
    }

    public static class Utility
    {
        /// <summary>The number in the text; -1 for empty or unreadable text.</summary>
        public static int TranInt(string str)
        {
            int n;
            return int.TryParse((str ?? "").Trim(), out n) ? n : -1;
        }

        /// <summary>The object's bytes (BinaryFormatter); null when it can't be serialized.</summary>
        public static byte[] ObjectToByte(object obj)
        {
            try
            {
                using (var ms = new MemoryStream()) { new BinaryFormatter().Serialize(ms, obj); return ms.ToArray(); }
            }
            catch (Exception) { return null; }
        }

        /// <summary>The object back from ObjectToByte's bytes; null when they can't be read.</summary>
        public static object ByteToObject(byte[] bytes)
        {
            try
            {
                using (var ms = new MemoryStream(bytes)) return new BinaryFormatter().Deserialize(ms);
            }
            catch (Exception) { return null; }
        }
    }
}
