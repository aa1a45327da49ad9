/*
 * Reports game rooms to a remote room registry and fetches the current room list for the lobby.
 * Registering, unregistering and changing a room's player count each start a coroutine. That
 * coroutine posts a WWWForm with the room's IP, port and the shared pass, and only logs whether
 * the request failed. getRooms uses the HttpClient instead: it stores the fetched list in
 * availableRooms and then calls the lobby serverManager's OnFetchedRooms, so the lobby should read
 * availableRooms only after that callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GartaTec;
using CI.HttpClient;
using System;


namespace GartaTec{
	/*===========================================
	 * Class Master Server
	 * responsibility : keep track of rooms and report to lobby manager for ui updation
	 * ===========================================*/

	public class TSMasterServer : MonoBehaviour {
		/// <summary>
		/// Every instance sets this in Awake, so callers reach whichever instance woke last.
		/// </summary>
		public static TSMasterServer _instance;
		public ServerInfo hostingServer;
		/// <summary>
		/// A non-empty fetch replaces this with a new object, so references to an older list stop
		/// tracking updates.
		/// </summary>
		public TSRoomList availableRooms; // contains all the rooms in the server+

		public string registerRoomURL = "http://gameserver.example/slmp/create_room.php";
		public string unRegisterRoomURL = "http://gameserver.example/slmp/delete_room.php";
		public string alterRoomPlayerNumberURl = "http://gameserver.example/slmp/alter_roomplayers.php";
		public string getRoomsURL = "http://gameserver.example/slmp/get_rooms.php";

		private const string SERVER_PASS = "YOUR_SERVER_PASS";

		private HttpClient HtClient = new HttpClient();

		//Singleton Class
		private void Awake(){
			_instance = GetComponent<TSMasterServer> ();
		}

	
		// Use this for initialization
		void Start () {

		}

	 

		/// <summary>
		/// The caller gets no result back, and success or failure only shows up in the log.
		/// </summary>
		public void registerRoom(TSRoom room)
		{
			StartCoroutine (flowRegisterRoom (room));
		}

		IEnumerator flowRegisterRoom(TSRoom room)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("NAME", room.name);
			form.AddField ("IP", room.ip);
			form.AddField ("PORT", room.port);
			form.AddField ("NUMPLAYERS", room.numplayers);
			form.AddField ("PASS", SERVER_PASS);
			WWW req = new WWW (registerRoomURL,form);
			yield return req;
			if (string.IsNullOrEmpty (req.error)) {
				Debug.Log ("ADD ROOM : Rooms table updated");
			} else {
				Debug.Log ("ADD ROOM : room data update failed");
			}
		}

		public void unRegisterRoom(TSRoom room)
		{
			StartCoroutine (flowUnRegisterRoom (room));
		}
		/// <summary>
		/// The room is identified only by IP and port, and its name is not sent.
		/// </summary>
		IEnumerator flowUnRegisterRoom(TSRoom room)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("IP", room.ip);
			form.AddField ("PORT", room.port);
			form.AddField ("PASS", SERVER_PASS);
			WWW req = new WWW (unRegisterRoomURL,form);
			yield return req;
			if (string.IsNullOrEmpty (req.error)) {
				Debug.Log ("DELETE ROOM : Rooms table updated");
			} else {
				Debug.Log ("DELETE ROOM : room data update failed");
			}
		}

		public void incrementOrDecrementRoomPlayers(TSRoom room,int val)
		{
			StartCoroutine (flowAlterRoomPlayers (room, val));
		}

		/// <summary>
		/// val is sent unchanged as VAL, so the caller's sign decides the direction of the change.
		/// </summary>
		IEnumerator flowAlterRoomPlayers(TSRoom room, int val)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("IP", room.ip);
			form.AddField ("PORT", room.port);
			form.AddField ("VAL",val);
			form.AddField ("PASS", SERVER_PASS);
			WWW req = new WWW (alterRoomPlayerNumberURl,form);
			yield return req;
			if (string.IsNullOrEmpty (req.error)) {
				Debug.Log ("DELETE ROOM : Rooms table updated");
			} else {
				Debug.Log ("DELETE ROOM : room data update failed");
			}
		}


		public void getRooms()
		{
			// A body of "0" means there are no rooms, and any other body must be JSON matching
			// TSRoomList.
			HtClient.Post (new Uri (ServerURLS.GET_ROOMS), SLUtils.mulBaseRequestForm, r => {
				if (r.IsSuccessStatusCode) {
					if(r.Data == "0")
					{
						availableRooms.Rooms.Clear ();//assign blank rooms list
						Prototype.NetworkLobby.LobbyManager.s_Singleton.serverManager.OnFetchedRooms ();
						//fetch list complete
					}
					else
					{
						availableRooms = JsonUtility.FromJson<TSRoomList> (r.Data);
						Prototype.NetworkLobby.LobbyManager.s_Singleton.serverManager.OnFetchedRooms ();
					}
				} else {
					OnlinePanelManager._instance.isFindingRoom = false;
					Prototype.NetworkLobby.LobbyManager.s_Singleton.setText("Unable to connect to server.Please try again");
					// The method is invoked by name, so renaming disableLoadingScreen stops the
					// loading screen from closing. The 2 second delay keeps the error text visible
					// first.
					Invoke("disableLoadingScreen",2f);
					Debug.Log ("Error getting rooms");
				} 
			});
		}

		public void disableLoadingScreen()
		{
			Prototype.NetworkLobby.LobbyManager.s_Singleton.disableUI ();
		}


		public void printRooms()
		{
			foreach (TSRoom room in availableRooms.Rooms) {
				string info = string.Format("name : {0} ip: {1} port : {2} numplayers : {3} ",room.name,room.ip,room.port,room.numplayers);
				Debug.Log(info);
			}
		}
	}
}
