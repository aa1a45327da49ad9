/*
 * Tracks each racer's finish and leave state as a scene-wide singleton and turns it into an
 * end-of-race leaderboard. Three seconds after start, it snapshots every object tagged "Player"
 * into a profile in players and keeps the objects in gamePlayers. scanAndUpdatePlayers and
 * notifyIfLeft then flag finishers and leavers on those profiles. setLeaderBoard sorts the flagged
 * profiles into the finished and left lists, rewrites the Legend text columns and sets the local
 * rank. The local rank can start a one-time ticket reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prototype .NetworkLobby;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class RaceRegistry : MonoBehaviour
{
	/// <summary>
	/// The master list of profiles; finishedPlayers and leftPlayers only ever receive profiles
	/// copied from it by classifyLists.
	/// </summary>
	public List<RacePlayerProfile> players = new List<RacePlayerProfile> ();
	public List<RacePlayerProfile> finishedPlayers= new List<RacePlayerProfile> ();
	public List<RacePlayerProfile> leftPlayers= new List<RacePlayerProfile>();
	public static RaceRegistry _instance;
	public string localPlayerPid = string.Empty;
	public bool isTicketChangePlayed;
	/// <summary>
	/// Kept so playWinTickets can read the rank after its delay.
	/// </summary>
	private int localRank;


	private void Awake(){
		_instance = GetComponent<RaceRegistry> ();
	}

	// Use this for initialization
	void Start () {
		// Invoke finds the method by its string name, so renaming collectPlayerData silently stops
		// the snapshot.
		Invoke ("collectPlayerData", 3);
	}
		
	public void collectPlayerData(){
		gamePlayers.Clear ();
		GameObject[] masterPlayers=GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject player in masterPlayers) {
			RacePlayerProfile profile = new RacePlayerProfile();
			gamePlayers.Add(player);
			profile.pid = player.GetComponent<MUL_Player>().pid;
			Debug.Log("adding to initial list "+profile.pid);
			profile.name = player.GetComponent<MUL_Player>().playerName;
			profile.hasLeftRace = false;
			profile.raceTime = player.GetComponent<MUL_PlayerMover>().raceTime;
			profile.isRaceFinished = player.GetComponent<MUL_PlayerMover>().finishedRace;
			players.Add(profile);
		}
	}
	public List<GameObject> gamePlayers=new List<GameObject>();
	public void scanAndUpdatePlayers(){
		for (int i = 0; i < gamePlayers.Count; i++) {
			// Null entries are skipped for player objects destroyed since the snapshot.
			if(gamePlayers[i]!=null&&gamePlayers[i].GetComponent<MUL_PlayerMover>().finishedRace){
				notifyRaceFinish(gamePlayers[i].GetComponent<MUL_Player>().pid,gamePlayers[i].GetComponent<MUL_PlayerMover>().raceTime);
			}
		}
	}

	public void notifyIfLeft(string pid){
		for (int i = 0; i < players.Count; i++) {
			// A player who already finished keeps their time and is never marked as left.
			if(players[i].pid==pid&&!players[i].hasLeftRace&&!players[i].isRaceFinished){
				Debug.Log("adding  "+players[i].pid+" to left list");
				players[i].hasLeftRace=true;
				RBStickManager._instance.grayOutLeftPlayer(players[i].pid);
			}
		}
	}

	public void notifyRaceFinish(string pid,float raceTime){
		for (int i = 0; i < players.Count; i++) {
			// Only the first report counts, so repeated scans cannot overwrite a recorded time.
			if(players[i].pid==pid&&!players[i].isRaceFinished){
				players[i].isRaceFinished=true;
				players[i].raceTime=raceTime;
			}
		}
	}

	public void classifyLists(){
		for (int i = 0; i < players.Count; i++) {
			// Contains keeps repeated calls from adding a profile twice.
			if(players[i].isRaceFinished&&!finishedPlayers.Contains(players[i])){
				finishedPlayers.Add(players[i]);
			}
			if(players[i].hasLeftRace&&!leftPlayers.Contains(players[i])){
				Debug.Log("populate left list : adding "+players[i].name);
				leftPlayers.Add(players[i]);
			}
		}
	}

	public void setLeaderBoard (string lpid)
	{
		classifyLists ();
		// Columns are cleared first because the method rebuilds them fully on every call.
		Legend._instance.statsNumberColumn.text = string.Empty;
		Legend._instance.statsNameColumn.text = string.Empty;
		Legend._instance.statsTimeColoumn.text = string.Empty;
		// Ascending by raceTime, so the fastest finisher is rank 1.
		List<RacePlayerProfile> sortedPlayers = finishedPlayers.OrderBy (item => item.raceTime).ToList ();
		for (int i = 0; i < sortedPlayers.Count; i++) {
			
			Legend._instance.statsNumberColumn.text += ((i+1)+"\n");
			Legend._instance.statsNameColumn.text += (sortedPlayers [i].name + "\n");
			// raceTime is divided by 1000 before formatting, so 83456 is shown as "83.46".
			Legend._instance.statsTimeColoumn.text += ((sortedPlayers[i].raceTime/1000f).ToString("F2") + "\n");
			if(sortedPlayers[i].pid==lpid){
				setLocalRank(i+1);
			}
		}
		if (leftPlayers.Count > 0) {
			for (int i = 0; i < leftPlayers.Count; i++) {
				// A profile can be both left and finished; it is then listed only among the
				// finishers.
				if (leftPlayers [i].isRaceFinished)
					continue;
				Legend._instance.statsNumberColumn.text += ("-" + "\n");
				Legend._instance.statsNameColumn.text += (leftPlayers [i].name + "\n");
				Legend._instance.statsTimeColoumn.text += ("left\n");
			}
		}

		sortedPlayers.Clear ();
	}

	public void setLocalRank(int rank){
		string postFix=string.Empty;
		localRank = rank;
		// Any rank other than 1 to 3 keeps an empty suffix, which shows "YOU LOSE". For example, 2
		// gives "YOU FINISHED 2nd" and 5 gives "YOU LOSE".
		switch(rank){
		case 1:
			postFix="st";
			break;
		case 2:
			postFix="nd";
			break;
		case 3:
			postFix="rd";
			break;
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
			postFix=string.Empty;
			break;
		}
		Legend._instance.playerFinalRankText.GetComponent<TextMeshProUGUI> ().text = string.Format ("YOU {0}",
			postFix == string.Empty ? "LOSE" : string.Format ("FINISHED {0}{1}", rank, postFix));
		if(!isTicketChangePlayed){
			// Second place can win tickets too, in a race of more than five players.
			if (rank <= 2) {
				StartCoroutine (playWinTickets());
			} 
		}
	}

	public IEnumerator playWinTickets(){
		// The flag is set before the wait so a second setLocalRank call cannot start another
		// reward.
		isTicketChangePlayed = true;
		yield return new WaitForSeconds (2);
		if (LobbyManager.isDedicatedServerClient) {
			// With six or more profiles, rank 1 gets 2 tickets and rank 2 gets 1; otherwise only
			// rank 1 gets 1.
			if (players.Count > 5) {
				if (localRank == 1) {
					LobbyManager.s_Singleton.playChangeTickets (2);
				} else if (localRank == 2) {
					LobbyManager.s_Singleton.playChangeTickets (1);
				}
			} else {
				if (localRank == 1) {
					Debug.Log("is ticket change played** "+localRank);
					LobbyManager.s_Singleton.playChangeTickets (1);
				} 
			}
		}
	}
}
