/*
 * Lists the serialization formats and a contract that writes an object to a stream or a file, or
 * returns it as a string.
 */
using System.IO;

namespace TelviTix
{
    public enum DataFormat
    {
        Detect,
        Json,
        Xml,
        Binary,
    }

    public interface IDataContractSerializable
    {
        void Serialize(Stream stream, DataFormat format);
        void Serialize(string file, DataFormat format);
        string Serialize(DataFormat format);
    }
}
