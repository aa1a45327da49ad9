// Stand-in for Unity's UNET (UnityEngine.Networking), in one process: host mode runs the server and
// the local client together, so [Command] and [ClientRpc] methods simply run and sync lists and
// sync vars are shared. StartServer runs a server with no local client; StartClient to another
// address records the attempt (there is no connection across processes). NetworkWriter and
// NetworkReader are a real binary format. The lobby manager makes the local lobby player on
// StartHost, changes to the play scene when every lobby player is ready, and there makes a game
// player per lobby player. Stopping the client or server destroys the spawned objects. Also the
// legacy Network and NetworkTransport calls, as plain calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public class NetworkWriter
    {
        readonly MemoryStream stream = new MemoryStream();
        readonly BinaryWriter w;
        public NetworkWriter() { w = new BinaryWriter(stream, Encoding.UTF8); }

        /// <summary>Seven bits a byte, low first: values below 128 take one byte.</summary>
        public void WritePackedUInt32(uint value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                w.Write(value != 0 ? (byte)(b | 0x80) : b);
            } while (value != 0);
        }
        public void Write(ushort value) => w.Write(value);
        public void Write(float value) => w.Write(value);
        public void Write(Vector3 value) { w.Write(value.x); w.Write(value.y); w.Write(value.z); }
        public void Write(Quaternion value) { w.Write(value.x); w.Write(value.y); w.Write(value.z); w.Write(value.w); }
        public byte[] ToArray() => stream.ToArray();
    }

    public class NetworkReader
    {
        readonly BinaryReader r;
        public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8); }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = r.ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
        }
        public ushort ReadUInt16() => r.ReadUInt16();
        public float ReadSingle() => r.ReadSingle();
        public Vector3 ReadVector3() => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public Quaternion ReadQuaternion() => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        /// <summary>A spawned object, by its network id.</summary>
        public GameObject ReadGameObject() => NetworkServer.Find(ReadPackedUInt32());
    }

    public static class NetworkCRC
    {
        public static readonly Dictionary<string, int> behaviours = new Dictionary<string, int>();
        public static void RegisterBehaviour(string name, int channel) => behaviours[name] = channel;
    }

    /// <summary>A client's connection to the server; none crosses processes here.</summary>
    public class NetworkConnection { }

    public class NetworkIdentity : Component
    {
        public uint netId { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
    }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);
        static readonly Dictionary<int, (Type, CmdDelegate)> commands = new Dictionary<int, (Type, CmdDelegate)>();
        static readonly Dictionary<int, (Type, CmdDelegate)> syncLists = new Dictionary<int, (Type, CmdDelegate)>();

        public bool isServer => NetworkServer.active;
        public bool isLocalPlayer => GetComponent<NetworkIdentity>().isLocalPlayer;
        public uint syncVarDirtyBits { get; private set; }

        public void SetDirtyBit(uint dirtyBit) => syncVarDirtyBits |= dirtyBit;

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) => commands[cmdHash] = (invokeClass, func);
        protected static void RegisterSyncListDelegate(Type invokeClass, int cmdHash, CmdDelegate func) => syncLists[cmdHash] = (invokeClass, func);
    }

    /// <summary>A list kept in step between server and clients; in one process both read the same list.</summary>
    public abstract class SyncList<T> : IEnumerable<T>
    {
        readonly List<T> items = new List<T>();
        NetworkBehaviour behaviour;

        public abstract void SerializeItem(NetworkWriter writer, T item);
        public abstract T DeserializeItem(NetworkReader reader);

        public void InitializeBehaviour(NetworkBehaviour beh, int cmdHash) => behaviour = beh;
        public int Count => items.Count;
        public T this[int i] => items[i];
        public void Add(T item) { items.Add(item); behaviour?.SetDirtyBit(1u); }
        public void Clear() { items.Clear(); behaviour?.SetDirtyBit(1u); }
        /// <summary>Adds an item read from the server, without marking the list changed.</summary>
        public void AddInternal(T item) => items.Add(item);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        /// <summary>Applies one change message: an added item.</summary>
        public void HandleMsg(NetworkReader reader) => items.Add(DeserializeItem(reader));
    }

    public abstract class SyncListStruct<T> : SyncList<T> where T : struct { }

    public static class NetworkServer
    {
        static readonly Dictionary<uint, GameObject> spawned = new Dictionary<uint, GameObject>();
        static uint nextId = 1;

        public static bool active { get; internal set; }
        public static bool localClientActive { get; internal set; }

        /// <summary>Gives the object a network id; in one process every client sees it at once.</summary>
        public static void Spawn(GameObject obj)
        {
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            if (id.netId == 0) id.netId = nextId++;
            spawned[id.netId] = obj;
        }

        internal static GameObject Find(uint netId) => spawned.TryGetValue(netId, out GameObject g) && g != null ? g : null;
        /// <summary>Destroys every spawned object, as stopping the client or server does.</summary>
        internal static void DestroyAll()
        {
            foreach (GameObject g in spawned.Values) Object.Destroy(g);
            spawned.Clear();
        }
        internal static void Reset() { spawned.Clear(); active = localClientActive = false; NetworkClient.active = false; }
    }

    public static class NetworkClient
    {
        public static bool active { get; internal set; }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public bool isNetworkActive { get; private set; }

        /// <summary>Every StartClient's address and port, in order (there is no connection across processes).</summary>
        public static readonly List<string> ClientAttempts = new List<string>();

        protected void InitializeSingleton()
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public void StartHost()
        {
            NetworkServer.active = NetworkServer.localClientActive = NetworkClient.active = isNetworkActive = true;
            Debug.Log($"[network] host on port {networkPort}");
            OnStartHost();
        }

        public void StartServer()
        {
            NetworkServer.active = isNetworkActive = true;
            Debug.Log($"[network] server on {networkAddress}:{networkPort}");
            OnStartServer();
        }

        public void StartClient()
        {
            NetworkClient.active = isNetworkActive = true;
            ClientAttempts.Add($"{networkAddress}:{networkPort}");
            Debug.Log($"[network] client connecting to {networkAddress}:{networkPort}");
            OnStartClient();
        }

        public void StopHost() { StopClient(); StopServer(); }
        public void StopServer() { if (!NetworkServer.active) return; NetworkServer.active = NetworkServer.localClientActive = false; isNetworkActive = NetworkClient.active; NetworkServer.DestroyAll(); OnStopServer(); }
        public void StopClient() { if (!NetworkClient.active) return; NetworkClient.active = false; isNetworkActive = NetworkServer.active; NetworkServer.DestroyAll(); OnStopClient(); }

        public virtual void OnStartHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }

        /// <summary>Loads the scene for the server and its local client.</summary>
        public virtual void ServerChangeScene(string newSceneName) => SceneManager.LoadScene(newSceneName);
    }

    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public bool readyToBegin;

        public void SendReadyToBeginMessage() => SetReady(true);

        void SetReady(bool ready)
        {
            readyToBegin = ready;
            OnClientReady(ready);
            (NetworkManager.singleton as NetworkLobbyManager)?.CheckReadyToBegin();
        }

        public virtual void OnClientEnterLobby() { }
        public virtual void OnClientReady(bool readyState) { }
        public virtual void OnStartLocalPlayer() { }
    }

    public class NetworkLobbyManager : NetworkManager
    {
        public NetworkLobbyPlayer lobbyPlayerPrefab;
        public GameObject gamePlayerPrefab;
        public string lobbyScene = "", playScene = "";
        public int minPlayers = 1;
        public readonly List<NetworkLobbyPlayer> lobbySlots = new List<NetworkLobbyPlayer>();

        public override void OnStartHost()
        {
            // The local client joins its own server: its lobby player is made and entered.
            GameObject lp = OnLobbyServerCreateLobbyPlayer() ?? Instantiate(lobbyPlayerPrefab.gameObject);
            DontDestroyOnLoad(lp);
            NetworkServer.Spawn(lp);
            var player = lp.GetComponent<NetworkLobbyPlayer>();
            player.GetComponent<NetworkIdentity>().isLocalPlayer = true;
            lobbySlots.Add(player);
            player.OnClientEnterLobby();
            player.OnStartLocalPlayer();
            OnLobbyClientEnter();
        }

        public override void OnStopClient()
        {
            foreach (NetworkLobbyPlayer p in lobbySlots) if (p != null) Destroy(p.gameObject);
            lobbySlots.Clear();
            OnLobbyClientExit();
        }

        /// <summary>When every lobby player is ready and there are at least minPlayers, the server starts the game.</summary>
        public void CheckReadyToBegin()
        {
            List<NetworkLobbyPlayer> players = lobbySlots.Where(p => p != null).ToList();
            if (players.Count >= minPlayers && players.All(p => p.readyToBegin)) OnLobbyServerPlayersReady();
        }

        public override void ServerChangeScene(string newSceneName)
        {
            base.ServerChangeScene(newSceneName);
            if (newSceneName == playScene) StartCoroutine(SpawnGamePlayers());
        }

        IEnumerator SpawnGamePlayers()
        {
            // The scene loads at the end of a frame; its objects wake before the game players come.
            yield return new WaitUntil(() => SceneManager.GetActiveScene().name == playScene);
            foreach (NetworkLobbyPlayer lp in lobbySlots.Where(p => p != null).ToList())
            {
                GameObject gp = Instantiate(gamePlayerPrefab);
                gp.GetComponent<NetworkIdentity>().isLocalPlayer = lp.isLocalPlayer;
                NetworkServer.Spawn(gp);
                OnLobbyServerSceneLoadedForPlayer(lp.gameObject, gp);
            }
        }

        public virtual GameObject OnLobbyServerCreateLobbyPlayer() => null;
        /// <summary>A client connected to or left the server (no client connects across processes here).</summary>
        public virtual void OnLobbyServerConnect(NetworkConnection conn) { }
        public virtual void OnLobbyServerDisconnect(NetworkConnection conn) { }
        public virtual void OnLobbyServerPlayersReady() => ServerChangeScene(playScene);
        public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) => true;
        public virtual void OnLobbyClientEnter() { }
        public virtual void OnLobbyClientExit() { }
    }

    public static class NetworkTransport
    {
        public static void Shutdown() => Debug.Log("[network] transport shut down");
    }
}

namespace UnityEngine.Networking.Match
{
    /// <summary>Marks the namespace the game names in a using; nothing in it is called.</summary>
    static class NamespaceMarker { }
}

namespace UnityEngine
{
    /// <summary>The legacy networking API: only Disconnect is called.</summary>
    public static class Network
    {
        public static void Disconnect() => Debug.Log("[network] legacy disconnect");
    }
}
