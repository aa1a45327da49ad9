using UnityEngine.Networking;

namespace Unity
{
    /// <summary>
    /// What UNET's weaver generates for the synced obstacle list: the whole list, as a count and then
    /// each item through the list's own item methods.
    /// </summary>
    public static class GeneratedNetworkCode
    {
        public static void _WriteStructSyncListPOW_NetworkSpawnner(NetworkWriter writer, NetworkSpawnner.SyncListPOW value)
        {
            ushort count = (ushort)value.Count;
            writer.Write(count);
            for (int i = 0; i < count; i++)
            {
                value.SerializeItem(writer, value[i]);
            }
        }

        public static void _ReadStructSyncListPOW_NetworkSpawnner(NetworkReader reader, NetworkSpawnner.SyncListPOW syncList)
        {
            ushort count = reader.ReadUInt16();
            syncList.Clear();
            for (int i = 0; i < count; i++)
            {
                syncList.AddInternal(syncList.DeserializeItem(reader));
            }
        }
    }
}
