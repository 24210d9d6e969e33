// Stand-in for UNet's NetworkReader: reads what NetworkWriter wrote, in UNet's byte format; reading past the end throws
// IndexOutOfRangeException as UNet's does, and an empty string or byte array reads back as "" or null.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        readonly byte[] buffer;
        int position;

        public NetworkReader(byte[] buffer) { this.buffer = buffer ?? new byte[0]; }

        public byte ReadByte()
        {
            if (position >= buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
            return buffer[position++];
        }

        public bool ReadBoolean() { return ReadByte() != 0; }
        public int ReadInt32() { return (int)ReadBytes(4); }
        public float ReadSingle() { return BitConverter.UInt32BitsToSingle(ReadBytes(4)); }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }

        public string ReadString()
        {
            int count = (int)ReadBytes(2);
            if (count == 0) return "";
            if (count >= NetworkWriter.MaxStringLength) throw new IndexOutOfRangeException("ReadString() too long: " + count);
            return Encoding.UTF8.GetString(Take(count), 0, count);
        }

        public byte[] ReadBytesAndSize()
        {
            int count = (int)ReadBytes(2);
            return count == 0 ? null : Take(count);
        }

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 < 241) return a0;
            byte a1 = ReadByte();
            if (a0 <= 248) return (uint)(240 + 256 * (a0 - 241) + a1);
            byte a2 = ReadByte();
            if (a0 == 249) return (uint)(2288 + 256 * a1 + a2);
            byte a3 = ReadByte();
            if (a0 == 250) return (uint)(a1 | a2 << 8 | a3 << 16);
            byte a4 = ReadByte();
            if (a0 == 251) return (uint)(a1 | a2 << 8 | a3 << 16 | a4 << 24);
            throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + a0);
        }

        public override string ToString() { return "NetBuf sz:" + buffer.Length + " pos:" + position; }

        byte[] Take(int count)
        {
            if (position + count > buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadBytes out of range: (" + count + ") " + ToString());
            var bytes = new byte[count];
            Array.Copy(buffer, position, bytes, 0, count);
            position += count;
            return bytes;
        }

        uint ReadBytes(int count)
        {
            uint value = 0;
            for (int i = 0; i < count; i++) value |= (uint)ReadByte() << (8 * i);
            return value;
        }
    }
}
