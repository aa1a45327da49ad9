using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public partial class NetworkSpawnner : NetworkBehaviour
{
   
    public class SyncListPOW : SyncListStruct<Obstacle>
    {
        /// <summary>
        /// The field order and types here must match DeserializeItem exactly, because the stream
        /// carries no field tags.
        /// </summary>
        public override void SerializeItem(NetworkWriter writer, Obstacle item)
        {
            writer.WritePackedUInt32((uint)item.type);
            writer.Write(item.position);
            writer.Write(item.rotation);
            writer.Write(item.scale);
        }

        public override Obstacle DeserializeItem(NetworkReader reader)
        {
            return new Obstacle {
                type = (int)reader.ReadPackedUInt32(),
                position = reader.ReadVector3(),
                rotation = reader.ReadSingle(),
                scale = reader.ReadVector3()
            };
        }
    }

}
