/*
 * Lays out a race track of obstacles on the server and shares it with clients. startSpawn, on the
 * server only, runs a coroutine that waits one second and then, for spawnCount steps, climbs the y
 * position and picks an obstacle kind from a range that widens with the shared obstacle count. It
 * takes a matching object from SpawnManager's pools, places, sizes and flips it, and records its
 * type, z rotation, position and scale in the synchronized list olist. After the loop one object
 * from Legend's jenda prefab is network-spawned above the last obstacle. The static constructor
 * registers the command and list handlers under fixed ids.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;

[Serializable]
public partial class NetworkSpawnner : NetworkBehaviour
{
    #region ManualVariables

    public static NetworkSpawnner _instance;
    [SerializeField]
    public int spawnCount = 10;
    /// <summary>
    /// One wait object, reused for the one-second delay before the layout starts.
    /// </summary>
    private WaitForSeconds PreSpawnTimer = new WaitForSeconds(1f);

    public float ini_min; // minimum size of the object.
    public float ini_max; // maximum size of the object.
	public float lastSpawnnedIndex; // thanks to this variable some obstacles may be slightly lifted.
    /// <summary>
    /// Pool category of the last object picked by selectFromPool; CmdinitNetworkSpawn copies it
    /// into the recorded Obstacle, so it must run after the pick.
    /// </summary>
    public int currentObsType;
    /// <summary>
    /// Running cursor: each step starts 2 units (±0.5) above the previous value, so it carries the
    /// track height through the loop and fixes where the final object goes.
    /// </summary>
    public Vector3 spawnPosition;

    /// <summary>
    /// One laid-out obstacle: its pool type, z rotation, position and scale.
    /// </summary>
    public struct Obstacle
    {
        public int type;
        public float rotation;
        public Vector3 position;
        public Vector3 scale;
    }

    /// <summary>
    /// Synchronized list of laid-out Obstacle records, bound to this behaviour in Awake and
    /// serialized under dirty bit 1.
    /// </summary>
    public readonly SyncListPOW olist = new SyncListPOW();

    /// <summary>
    /// Ids under which the static constructor registers the list and command handlers.
    /// </summary>
    private static int kListolist;
    private static int kCmdCmdinitNetworkSpawn;
    private static int kCmdCmdinitJendanetworkSpawn;

    #endregion

    // Use this for initialization
    void Awake ()
    {
        _instance = GetComponent<NetworkSpawnner>();
        // Binds olist to this behaviour under kListolist, the id its list messages carry.
        olist.InitializeBehaviour(this, kListolist);
    }

    #region UNET_Spawning

    public void startSpawn()
    {
        // Only the server lays out the track; on clients this call does nothing.
        if (isServer)
            StartCoroutine(initSpawn());
    }

    IEnumerator initSpawn()
    {
        // Marks this spawner as the host's, whose list holds the track.
        Legend._instance.hostSpawnner = GetComponent<NetworkSpawnner>();
        int randomInt = 0;
        yield return PreSpawnTimer;
        for (int i = 0; i < spawnCount; i++)
        {
            // x is reset on each step while y climbs by 2 ± 0.5; for example, from y 10 a roll of
            // 0.3 gives 12.3.
            spawnPosition = new Vector3(0f, spawnPosition.y + 2f + UnityEngine.Random.Range(-0.5f, 0.5f), 0f);
            spawnPosition.x = UnityEngine.Random.Range(-0.5f, 0.5f);
            // The size is drawn before the kind is known, but set_size applies it only to kinds 0
            // to 5; sizes of 0.25 or more narrow x to ±0.4.
            float randomSize = UnityEngine.Random.Range(ini_min, ini_max);
            if (randomSize >= 0.25f)
                spawnPosition.x = UnityEngine.Random.Range(-0.4f, 0.4f);
            // The kind is drawn from 0 up to, but not including, Legend's initialSpawnIndex, which
            // SetIndexWRTScore may raise first.
            randomInt = UnityEngine.Random.Range(0, SetIndexWRTScore());
			// After a previous kind above 6 other than 9 (so 7, 8, 10 or 11), the next obstacle
			// goes one unit higher.
			if (lastSpawnnedIndex > 6 && lastSpawnnedIndex != 9) spawnPosition.y += 1;
            // Kinds 6 and up are centred on x = 0.
            if (randomInt >= 6) spawnPosition.x = 0;
            if (randomInt == 11) spawnPosition.y += 0.3f; // slight repositions since models ain't the same.
            if (randomInt == 8) spawnPosition.y += 0.1f;
            if (randomInt == 10) spawnPosition.y += 0.2f;
            // For a kind with no pool branch the result is null, and nothing is placed, recorded
            // or counted in this step, though spawnPosition has already moved.
            GameObject g = selectFromPool(randomInt);
            if (g != null)
            {
                g.transform.position = spawnPosition;
                set_size(g, randomSize, randomInt);
                // The cursor moves further for kinds 6 and up, widening the gap after them; the
                // object itself keeps the position set above.
                spawnPosition = classifyMovablePositions(randomInt, spawnPosition);
                if (randomInt == 6) // piston
                {
                    // Random.Range(1, 3) yields 1 or 2, so pistons keep identity rotation or get
                    // the flipped one with even odds.
                    if (UnityEngine.Random.Range(1, 3) == 1)
                        g.transform.rotation = Quaternion.identity;
                    else
                        g.transform.rotation = new Quaternion(0, 0, 180f, 0f);
                }
                if (randomInt == 10 || randomInt == 8 || randomInt == 11) // arc, fan, flip polarity.
                {
                    // Half the time the x scale is negated, mirroring the object.
                    if (UnityEngine.Random.Range(0, 2) == 0)
                        g.transform.localScale = new Vector3(g.transform.localScale.x * -1, g.transform.localScale.y, g.transform.localScale.z);
                }
                lastSpawnnedIndex = randomInt;
                // While ini_max is at most 0.25, each placed obstacle widens the size range:
                // ini_min grows by about 0.00267 and ini_max by 0.002, so starting from 0.15 it
                // takes about 50 steps for ini_max to reach 0.25.
                if (ini_max <= 0.25f)
                {
                    ini_min += 0.002f * 4f / 3f;
                    ini_max += (0.002f * 1f);
                }
                // Records the object in olist through the command; the pooled object itself is not
                // network-spawned.
                CmdinitNetworkSpawn(g);
            }
        }
        // The final object sits 6 units above the last cursor height.
        GameObject jenda = Instantiate<GameObject>(Legend._instance.jenda);
        jenda.transform.position = new Vector3(0f, spawnPosition.y + 6f, 0f);
        CmdinitJendanetworkSpawn(jenda);
    }

    /// <summary>
    /// Only kinds 0 to 5 are resized, and their z scale becomes 0.
    /// </summary>
    private void set_size(GameObject k, float size, int refIndex)
    {
        if(refIndex >= 0 && refIndex <= 5)
            k.transform.localScale = new Vector3(size, size, 0);
    }

    /// <summary>
    /// Returns the next cursor with x at 0: kinds 6 and 9 rise 0.2 to 0.4, kind 7 drops 0.1 to 0.3,
    /// kinds 8 and 10 rise 0.5 to 0.7, and kind 11 rises 8 to 8.3. Kinds below 6 keep spawnPos.
    /// </summary>
    private Vector3 classifyMovablePositions(int index, Vector3 spawnPos)
    {
        Vector3 newPos = spawnPos;
        if (index >= 5)
        {
            if(index >= 6)
                newPos = new Vector3(0f, spawnPos.y + 0.3f + UnityEngine.Random.Range(-0.1f, 0.1f), spawnPos.z);
            if (index == 7)
                newPos = new Vector3(0f, spawnPos.y + 0.0f + UnityEngine.Random.Range(-0.3f, -0.1f), spawnPos.z);
            if (index == 8 || index == 10)
                newPos = new Vector3(0f, spawnPos.y + 0.0f + 0.5f + (UnityEngine.Random.Range(0f, 0.2f)), spawnPos.z);
            if (index == 11)
                newPos = new Vector3(0, spawnPos.y + 8f + UnityEngine.Random.Range(0, 0.3f), spawnPos.z);
        }
        else
            newPos = spawnPos;
        return newPos;
    }

    /// <summary>
    /// Whenever the shared obstacle count is a nonzero multiple of 10, raises Legend's
    /// initialSpawnIndex by one, up to 11. For example, at count 20 an index of 4 becomes 5, which
    /// lets kind 4 be drawn.
    /// </summary>
    private int SetIndexWRTScore()
    {
        if (Legend._instance.numberOfSpawnnedObstacles % 10 == 0 && Legend._instance.numberOfSpawnnedObstacles != 0)
            if (Legend._instance.initialSpawnIndex < 11)
                Legend._instance.initialSpawnIndex++;
        return Legend._instance.initialSpawnIndex;
    }

    /// <summary>
    /// Maps a kind to a pool: 0–1 circle (type 1), 2–5 cylinder (type 2), 6 piston (4), 7 capsule
    /// (3), 8 fan (5), 9 gate (6), 10 tri-arc (7). Any other index returns null and leaves
    /// currentObsType unchanged.
    /// </summary>
    public GameObject selectFromPool(int index)
    {

        GameObject go = null;
        if (index == 0 || index == 1)
        {
            go = SpawnManager._instance.pickupCircle();
            currentObsType = 1;
        }

        else if (index == 2 || index == 3 || index == 4 || index == 5)
        {
            go = SpawnManager._instance.pickupCylinder();
            currentObsType = 2;
            // Cylinders get a random half-turn about z; Rotate is relative, so it adds to whatever
            // rotation the pooled object already has.
            if (UnityEngine.Random.Range(0, 2) == 0)
                go.transform.Rotate(new Vector3(0, 0, 180));
            else
                go.transform.Rotate(new Vector3(0, 0, 0));
            return go;
        }
        else
        {
            switch (index)
            {
                case 6:
                    go = SpawnManager._instance.pickupPiston();
                    currentObsType = 4;
                    break;
                case 7:
                    go = SpawnManager._instance.pickupCapsule();
                    currentObsType = 3;
                    break;
                case 8:
                    go = SpawnManager._instance.pickupFan();
                    currentObsType = 5;
                    break;
                case 9:
                    go = SpawnManager._instance.pickupGate();
                    currentObsType = 6;
                    break;
                case 10:
                    go = SpawnManager._instance.pickupTriArc();
                    currentObsType = 7;
                    break;
            }
        }
        return go;
    }
    #endregion

    #region Commands

    [Command]

    public void CmdinitNetworkSpawn(GameObject g)
    {
        // Snapshots the object's pool type, z angle, position and scale into olist and counts it
        // in Legend; the olist entry is what clients receive.
        if (g != null)
        {
            Obstacle _obs;
            _obs.type = currentObsType;
            // Only the z Euler angle is kept, in degrees from 0 to 360.
            _obs.rotation = g.transform.rotation.eulerAngles.z;
            _obs.position = g.transform.position;
            _obs.scale = g.transform.localScale;
            olist.Add(_obs);
            Legend._instance.numberOfSpawnnedObstacles++;
        }
    }

    /// <summary>
    /// Sets the NetCorrector SyncVars before NetworkServer.Spawn, so the spawn carries the scale
    /// and rotation that clients apply in Start.
    /// </summary>
    [Command]
    public void CmdinitJendanetworkSpawn(GameObject g)
    {
        if (g != null)
        {
            g.GetComponent<NetCorrector>().Networkscale = g.transform.localScale;
            g.GetComponent<NetCorrector>().Networkrotation = g.transform.rotation;
            NetworkServer.Spawn(g);
        }
    }

    #endregion

    #region Unity_Networking
    private void UNetVersion()
    {
    }

    /// <summary>
    /// List messages are handled only where a client is active; otherwise an error is logged and
    /// the message is dropped.
    /// </summary>
    protected static void InvokeSyncListolist(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("SyncList olist called on server.");
            return;
        }
        ((NetworkSpawnner)obj).olist.HandleMsg(reader);
    }

    /// <summary>
    /// Commands are handled only on an active server, with the GameObject argument read from the
    /// message.
    /// </summary>
    protected static void InvokeCmdCmdinitNetworkSpawn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdinitNetworkSpawn called on client.");
            return;
        }
        ((NetworkSpawnner)obj).CmdinitNetworkSpawn(reader.ReadGameObject());
    }

    protected static void InvokeCmdCmdinitJendanetworkSpawn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdinitJendanetworkSpawn called on client.");
            return;
        }
        ((NetworkSpawnner)obj).CmdinitJendanetworkSpawn(reader.ReadGameObject());
    }

    /// <summary>
    /// Incoming messages are matched to these handlers by the fixed ids stored here.
    /// </summary>
    static NetworkSpawnner()
    {
        kCmdCmdinitNetworkSpawn = -1917144373;
        NetworkBehaviour.RegisterCommandDelegate(typeof(NetworkSpawnner), kCmdCmdinitNetworkSpawn, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdinitNetworkSpawn));
        kCmdCmdinitJendanetworkSpawn = 2009901599;
        NetworkBehaviour.RegisterCommandDelegate(typeof(NetworkSpawnner), kCmdCmdinitJendanetworkSpawn, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdinitJendanetworkSpawn));
        kListolist = -1932166563;
        NetworkBehaviour.RegisterSyncListDelegate(typeof(NetworkSpawnner), kListolist, new NetworkBehaviour.CmdDelegate(InvokeSyncListolist));
        NetworkCRC.RegisterBehaviour("NetworkSpawnner", 0);
    }

    /// <summary>
    /// The initial state writes the whole list; later updates write the dirty-bit mask and, when
    /// bit 1 is set, the list, matching OnDeserialize.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            Unity.GeneratedNetworkCode._WriteStructSyncListPOW_NetworkSpawnner(writer, olist);
            return true;
        }
        bool wrote = false;
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!wrote)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wrote = true;
            }
            Unity.GeneratedNetworkCode._WriteStructSyncListPOW_NetworkSpawnner(writer, olist);
        }
        if (!wrote)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wrote;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        // The initial state carries only the list, with no mask in front.
        if (initialState)
        {
            Unity.GeneratedNetworkCode._ReadStructSyncListPOW_NetworkSpawnner(reader, olist);
            return;
        }
        uint dirtyBits = reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            Unity.GeneratedNetworkCode._ReadStructSyncListPOW_NetworkSpawnner(reader, olist);
            // Only the host's racer lays out obstacles: on a client, its list is the track.
            Legend._instance.hostSpawnner = this;
        }
    }
    #endregion
}
