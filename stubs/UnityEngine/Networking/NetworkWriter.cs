// Stand-in for UNet's NetworkWriter, in UNet's byte format: little-endian numbers, packed uint32 (1 byte up to 240, then 2, 3, 4
// or 5 bytes), strings as a UInt16 byte count and UTF-8 bytes (null written as empty), byte arrays as a UInt16 count and bytes.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        internal const int MaxStringLength = 1024 * 32;
        readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray() { return buffer.ToArray(); }

        public void Write(byte value) { buffer.WriteByte(value); }
        public void Write(bool value) { buffer.WriteByte((byte)(value ? 1 : 0)); }
        public void Write(int value) { WriteBytes((uint)value, 4); }
        public void Write(float value) { WriteBytes(BitConverter.SingleToUInt32Bits(value), 4); }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }

        public void Write(string value)
        {
            if (value == null)
            {
                WriteBytes(0, 2);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= MaxStringLength) throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            WriteBytes((uint)bytes.Length, 2);
            buffer.Write(bytes, 0, bytes.Length);
        }

        public void WriteBytesAndSize(byte[] buffer, int count)
        {
            if (buffer == null || count == 0)
            {
                WriteBytes(0, 2);
                return;
            }
            if (count > ushort.MaxValue)
            {
                Debug.LogError("NetworkWriter WriteBytesAndSize: buffer is too large (" + count + ") bytes. The maximum buffer size is 64K bytes.");
                return;
            }
            WriteBytes((uint)count, 2);
            this.buffer.Write(buffer, 0, count);
        }

        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
                Write((byte)value);
            else if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                Write((byte)250);
                WriteBytes(value, 3);
            }
            else
            {
                Write((byte)251);
                WriteBytes(value, 4);
            }
        }

        /// <summary>Appends what another writer holds (a message's body after its count).</summary>
        internal void WriteRaw(byte[] bytes) { buffer.Write(bytes, 0, bytes.Length); }

        void WriteBytes(uint value, int count)
        {
            for (int i = 0; i < count; i++) buffer.WriteByte((byte)(value >> (8 * i)));
        }
    }
}
