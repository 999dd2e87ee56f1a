/*
 * Reads and writes whole files as byte arrays, and turns objects into bytes and back with
 * BinaryFormatter; the save files pair this with AES.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary> dat 文件读写与对象二进制序列化 </summary>
public static class DatFileTools
{
    public static byte[] ReadFormDat(string path)
    {
        return File.ReadAllBytes(path);
    }

    public static void SaveToDat(string path, byte[] data)
    {
        File.WriteAllBytes(path, data);
    }

    public static byte[] Object2Bytes(object obj)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // Every type in the object graph must be marked Serializable, as the save classes are,
            // or Serialize throws.
            new BinaryFormatter().Serialize(stream, obj);
            return stream.ToArray();
        }
    }

    public static object Bytes2Object(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return new BinaryFormatter().Deserialize(stream);
        }
    }
}
