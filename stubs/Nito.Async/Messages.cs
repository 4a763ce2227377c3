// Stand-in for the message library that both TCP ends share (GalvoTra.TCPServer and
// Log4OmCommunicator.TCPClient; not served, shipped beside Nito.Async): the messages they send
// as packets, the connection state they keep, and an own binary encoding that round-trips the
// messages. Written from its callers only.
using System;
using System.IO;

namespace Messages
{
    public enum ConnectionState
    {
        Closed,
        Connecting,
        Connected,
        Disconnecting
    }

    public class StringMessage
    {
        public string Message { get; set; }
    }

    public class ComplexMessage
    {
        public Guid UniqueID { get; set; }

        public DateTimeOffset Time { get; set; }

        public string Message { get; set; }
    }

    public static class Util
    {
        private const byte StringMessageTag = 1;
        private const byte ComplexMessageTag = 2;

        /// <summary>Encodes a StringMessage or a ComplexMessage: a type tag, then its fields.</summary>
        public static byte[] Serialize(object message)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                if (message is StringMessage stringMessage)
                {
                    writer.Write(StringMessageTag);
                    WriteString(writer, stringMessage.Message);
                }
                else if (message is ComplexMessage complexMessage)
                {
                    writer.Write(ComplexMessageTag);
                    writer.Write(complexMessage.UniqueID.ToByteArray());
                    writer.Write(complexMessage.Time.Ticks);
                    writer.Write(complexMessage.Time.Offset.Ticks);
                    WriteString(writer, complexMessage.Message);
                }
                else
                {
                    throw new ArgumentException("Not a message: " + message, nameof(message));
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static object Deserialize(byte[] data)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                switch (reader.ReadByte())
                {
                    case StringMessageTag:
                        return new StringMessage { Message = ReadString(reader) };
                    case ComplexMessageTag:
                        return new ComplexMessage
                        {
                            UniqueID = new Guid(reader.ReadBytes(16)),
                            Time = new DateTimeOffset(reader.ReadInt64(), new TimeSpan(reader.ReadInt64())),
                            Message = ReadString(reader)
                        };
                    default:
                        throw new InvalidDataException("Unknown message type");
                }
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            writer.Write(value != null);
            if (value != null)
            {
                writer.Write(value);
            }
        }

        private static string ReadString(BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }
    }
}
