/*
 * Makes a synced list of Obstacle entries for UNET, writing each entry's type, position, rotation
 * and scale in one fixed order that DeserializeItem reads back.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;



public partial class NetworkSpawnner : NetworkBehaviour {

    public class SyncListPOW : SyncListStruct<Obstacle> {

        override public void SerializeItem(NetworkWriter writer, Obstacle item) {
            // Fields must be written in the same order DeserializeItem reads them; changing the
            // order corrupts every later item.
            writer.WritePackedUInt32((uint)item.type);
            writer.Write(item.position);
            writer.Write(item.rotation);
            writer.Write(item.scale);
        }

        override public Obstacle DeserializeItem(NetworkReader reader) {
            Obstacle item = new Obstacle();
            item.type = (int)reader.ReadPackedUInt32();
            item.position = reader.ReadVector3();
            // Rotation is read as a single float, one scalar rather than a Vector3.
            item.rotation = reader.ReadSingle();
            item.scale = reader.ReadVector3();
            return item;
        }
    }
}
