/*
 * Writes and reads objects with the DataContract serializers in XML, JSON or binary XML. Text
 * overloads wrap the stream methods through a MemoryStream. Deserialize with Detect looks at the
 * first significant byte to pick the reader. DataContractSerializable routes its own Serialize
 * calls through this class.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;

namespace TelviTix
{
    /// <summary>
    /// Serializes with the DataContract serializers: Xml as XML text, Json as JSON and Binary as
    /// binary XML. Detect reads whichever of the three the stream holds.
    /// </summary>
    public static class DataContractSerialization
    {
        public static void Serialize(Stream stream, DataFormat format, object input)
        {
            // A null input is written as typeof(object), so a null can still be serialized.
            var type = input?.GetType() ?? typeof(object);
            switch (format)
            {
                case DataFormat.Xml:
                    new DataContractSerializer(type).WriteObject(stream, input);
                    break;
                case DataFormat.Json:
                    new DataContractJsonSerializer(type).WriteObject(stream, input);
                    break;
                case DataFormat.Binary:
                    // The final false means the writer does not own the stream. Disposing it
                    // flushes the binary XML but leaves the caller's stream open.
                    using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, false))
                        new DataContractSerializer(type).WriteObject(writer, input);
                    break;
                default:
                    // Detect only makes sense when reading, so writing with it lands here and
                    // throws.
                    throw new NotSupportedException(format.ToString());
            }
        }

        /// <summary>
        /// Xml and Json give their text; Binary gives Base64.
        /// </summary>
        public static string Serialize(DataFormat format, object input)
        {
            using (var stream = new MemoryStream())
            {
                Serialize(stream, format, input);
                // Binary bytes are not valid UTF-8 text, so they are returned as Base64. Xml and
                // Json bytes are decoded as UTF-8.
                return format == DataFormat.Binary ? Convert.ToBase64String(stream.ToArray()) : Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T Deserialize<T>(Stream stream, DataFormat format)
        {
            if (format == DataFormat.Detect)
            {
                // Detection has to rewind the stream, so a non-seekable stream is first copied
                // into a MemoryStream and read from there.
                if (!stream.CanSeek)
                {
                    var copy = new MemoryStream();
                    stream.CopyTo(copy);
                    stream = copy;
                }
                stream.Position = 0;
                int first = stream.ReadByte();
                stream.Position = 0;
                // Skips UTF-8 BOM bytes and whitespace. At the end of the stream ReadByte returns
                // -1, which stops the loop, so an empty or all-blank stream is treated as Binary.
                while (first == 0xEF || first == 0xBB || first == 0xBF || char.IsWhiteSpace((char)first))
                    first = stream.ReadByte();
                stream.Position = 0;
                // A first byte of '<' means Xml; '{', '[' or '"' means Json; anything else means
                // Binary. For example, "  {\"a\":1}" is read as Json.
                format = first == '<' ? DataFormat.Xml : first == '{' || first == '[' || first == '"' ? DataFormat.Json : DataFormat.Binary;
            }
            switch (format)
            {
                case DataFormat.Xml:
                    return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
                case DataFormat.Json:
                    return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
                default:
                    // Every format other than Xml and Json falls through to the binary reader,
                    // with the largest reader quotas.
                    using (var reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
                        return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }

        /// <summary>
        /// Reads text made by Serialize(DataFormat.Xml or DataFormat.Json, value).
        /// </summary>
        public static T DeserializeFromText<T>(string text)
        {
            // The text is encoded as UTF-8 and then detected, so Base64 from a Binary Serialize
            // would be read as raw binary, not decoded.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                return Deserialize<T>(stream, DataFormat.Detect);
        }
    }

    /// <summary>
    /// Base of objects that are sent as DataContracts. Resolve loads what is read lazily, so the
    /// object is complete before it is serialized.
    /// </summary>
    [DataContract]
    public abstract class DataContractSerializable<T> : IDataContractSerializable where T : class
    {
        /// <summary>
        /// The default returns the object itself cast as T. The cast gives null when the object is
        /// not a T.
        /// </summary>
        public virtual T Resolve() => this as T;

        /// <summary>
        /// The runtime type of this object is serialized, so a derived class is written with all of
        /// its own members.
        /// </summary>
        public void Serialize(Stream stream, DataFormat format) => DataContractSerialization.Serialize(stream, format, this);

        public void Serialize(string file, DataFormat format)
        {
            // File.Create replaces any existing file.
            using (var stream = File.Create(file))
                Serialize(stream, format);
        }

        public string Serialize(DataFormat format) => DataContractSerialization.Serialize(format, this);
    }
}
