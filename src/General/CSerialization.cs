/*
 * Converts objects to in-memory streams with XmlSerializer or BinaryFormatter and back. Each
 * serializer rewinds its result to position 0 so callers can read it from the start. Each
 * deserializer rewinds its input first, so the stream must be seekable.
 */
namespace General
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;
    using System.Xml.Serialization;

    public class CSerialization
    {
        public static Stream SerializeXml(object Obj, string Encode)
        {
            TextWriter writer = null;
            MemoryStream stream = new MemoryStream();
            // The encoding name goes to Encoding.GetEncoding; the one-argument overload passes
            // "UTF-8".
            writer = new StreamWriter(stream, Encoding.GetEncoding(Encode));
            XmlSerializer serializer = new XmlSerializer(Obj.GetType());
            serializer.Serialize(writer, Obj);
            stream.Position = 0L;
            return stream;
        }

        public static Stream SerializeXml(object Obj)
        {
            return SerializeXml(Obj, "UTF-8");
        }

        /// <summary>
        /// ObjType must be the type that was serialized, because the XmlSerializer is built for
        /// that type alone.
        /// </summary>
        public static object DeserializeXml(Stream In, Type ObjType)
        {
            In.Position = 0L;
            XmlSerializer serializer = new XmlSerializer(ObjType);
            return serializer.Deserialize(In);
        }

        public static Stream SerializeBinary(object Obj)
        {
            MemoryStream serializationStream = new MemoryStream();
            IFormatter formatter = new BinaryFormatter();
            formatter.Serialize(serializationStream, Obj);
            serializationStream.Position = 0L;
            return serializationStream;
        }

        /// <summary>
        /// The result comes back through an out parameter as an untyped object that the caller must
        /// cast.
        /// </summary>
        public static void DeserializeBinary(Stream In, out object Obj)
        {
            In.Position = 0L;
            IFormatter formatter = new BinaryFormatter();
            Obj = formatter.Deserialize(In);
        }
    }
}
