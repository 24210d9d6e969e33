/*
 * Converts UserInfoSlighter and AnswerSlighter to and from UNET streams through NetworkReader and
 * NetworkWriter. Each type has a static reader that fills a new instance and a writer that emits
 * the same fields in the same order, strings first, then packed unsigned integers. The stream
 * carries no field names, so a reader and its writer must stay in lockstep: adding, removing or
 * reordering a field on one side shifts every later read.
 */
namespace Unity
{
    using UnityEngine;
    using UnityEngine.Networking;
    using channelId_t = System.Int32;
    using instanceId_t = System.Int32;
    using msgSize_t = System.Int32;
    using msgType_t = System.Int16;
    using netId_t = System.UInt32;
    using playerControllerId_t = System.Int16;
    using qosType_t = System.Int32;
    using rpcHash_t = System.UInt32;

    public class GeneratedNetworkCode
    {
        static public UserInfoSlighter _ReadUserInfoSlighter_None(NetworkReader reader)
        {
            UserInfoSlighter value = new UserInfoSlighter();
            value.user_name = reader.ReadString();
            value.name = reader.ReadString();
            value.lastname = reader.ReadString();
            value.avatarSkin = reader.ReadString();
            // Coins and id travel as packed unsigned integers; a negative int wraps on write, e.g.
            // -1 becomes 4294967295, and the default unchecked cast here turns it back into -1.
            value.coins = (int)reader.ReadPackedUInt32();
            value.id = (int)reader.ReadPackedUInt32();
            return value;
        }

        static public void _WriteUserInfoSlighter_None(NetworkWriter writer, UserInfoSlighter value)
        {
            writer.Write(value.user_name);
            writer.Write(value.name);
            writer.Write(value.lastname);
            writer.Write(value.avatarSkin);
            writer.WritePackedUInt32((System.UInt32)value.coins);
            writer.WritePackedUInt32((System.UInt32)value.id);
        }

        static public AnswerSlighter _ReadAnswerSlighter_None(NetworkReader reader)
        {
            AnswerSlighter value = new AnswerSlighter();
            value.idCompressed = reader.ReadString();
            value.teamCompressed = reader.ReadString();
            // Only the low eight bits of the packed value survive this cast, e.g. 300 would read
            // back as 44.
            value.resultCompressed = (byte)reader.ReadPackedUInt32();
            value.totalTimeCompressed = reader.ReadPackedUInt32();
            value.lootAmountCompressed = reader.ReadPackedUInt32();
            return value;
        }

        /// <summary>
        /// Field order must mirror _ReadAnswerSlighter_None exactly; packed integers take fewer
        /// bytes when small.
        /// </summary>
        static public void _WriteAnswerSlighter_None(NetworkWriter writer, AnswerSlighter value)
        {
            writer.Write(value.idCompressed);
            writer.Write(value.teamCompressed);
            writer.WritePackedUInt32((System.UInt32)value.resultCompressed);
            writer.WritePackedUInt32((System.UInt32)value.totalTimeCompressed);
            writer.WritePackedUInt32((System.UInt32)value.lootAmountCompressed);
        }
    }
}
