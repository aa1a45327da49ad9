/*
 * Builds the multiplayer results board from every GameObject tagged "Player". generateLeaderboard
 * records each finished racer's name and race time once, sorts the recorded times ascending, and
 * rewrites three parallel text columns (rank, name, time) held on Legend._instance. When the
 * sorted walk reaches the name of the MUL_Player on this same object, setLocalRank turns that
 * position into the final-rank message and stores it in currentMatchRank. The network
 * serialization overrides write and read nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using System;
using System.Linq;

public class MulLeaderBoardManager : NetworkBehaviour {

	public static MulLeaderBoardManager _instance;

	public string currentLeaderBoardContent = string.Empty;
	public int currentMatchRank = 0;
	public float currentBestTime = 0f;

	/// <summary>
	/// finishedPlayersList stops a racer from being recorded twice; playerDetails maps name to race
	/// time, so two racers with the same name share one entry.
	/// </summary>
	public List<string> finishedPlayersList = new List<string>();
	public Dictionary<string, float> playerDetails = new Dictionary<string, float>();
	public Dictionary<string, int> playerRankPairs = new Dictionary<string, int>();

	void Awake()
	{
		_instance = GetComponent<MulLeaderBoardManager>();
		currentLeaderBoardContent = string.Empty;
	}

	public void setTextColors()
	{
		Legend._instance.playerFinalRankText.GetComponent<TextMeshProUGUI>().color = Legend._instance.currentThemeData.trailColor;
	}

	public void generateLeaderboard()
	{
		var players = GameObject.FindGameObjectsWithTag("Player");

		foreach (GameObject player in players)
		{
			// A racer is recorded on the first call after its MUL_PlayerMover reports
			// finishedRace; later calls keep that first time.
			if (player.GetComponent<MUL_PlayerMover>().finishedRace && !finishedPlayersList.Contains(player.GetComponent<MUL_Player>().playerName))
			{
				playerDetails[player.GetComponent<MUL_Player>().playerName] = player.GetComponent<MUL_PlayerMover>().raceTime;
				finishedPlayersList.Add(player.GetComponent<MUL_Player>().playerName);
			}

			// The sort and column rebuild run once per tagged player inside this loop, and each
			// pass clears the columns first, so the last pass decides what is shown.
			var sortedPlayers = 
				from entry in playerDetails orderby entry.Value ascending
				select entry;

			var rank = 1;

			currentLeaderBoardContent = string.Empty;
			// With an empty playerDetails, FirstOrDefault yields a default pair, so
			// currentBestTime becomes 0.
			currentBestTime = sortedPlayers.FirstOrDefault().Value;
			Legend._instance.statsNumberColumn.text = string.Empty;
			Legend._instance.statsNameColumn.text = string.Empty;
			Legend._instance.statsTimeColoumn.text = string.Empty;

			string tempName = string.Empty;

			foreach (var player_k in sortedPlayers)
			{
				tempName = player_k.Key;
				Legend._instance.statsNumberColumn.text += (rank) + "\n";
				Legend._instance.statsNameColumn.text += tempName + "\n";
				// Race times are divided by 1000 and shown with two decimals, so a stored 45678
				// shows as 45.68.
				Legend._instance.statsTimeColoumn.text += (player_k.Value / 1000).ToString("F2") + "\n";

				// Only the entry whose name matches this object's own MUL_Player sets the local
				// rank.
				if (tempName == GetComponent<MUL_Player>().playerName)
				{
					setLocalRank(rank);
				}
				rank++;
			}
		}
	}

	public void setLocalRank(int rank)
	{
		string postFix = string.Empty;

		// Ranks 1 to 3 get an ordinal suffix; every other rank leaves postFix empty, which the
		// message below treats as a loss. For example, rank 2 gives "YOU FINISHED 2nd" and rank 5
		// gives "YOU LOSE".
		switch (rank)
		{
			case 1:
			postFix = "st";
			break;

			case 2:
			postFix = "nd";
			break;

			case 3:
			postFix = "rd";
			break;

			// 4th place and above.
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			postFix = "";
			break;
		}

		Legend._instance.playerFinalRankText.GetComponent<TextMeshProUGUI>().text = String.Format("YOU {0}", postFix == string.Empty ? "LOSE" : String.Format("FINISHED {0}{1}", rank, postFix));
		currentMatchRank = rank;
	}

    #region Unity_Network
    private void UNetVersion()
    {
    }

    /// <summary>
    /// No state is synchronized: nothing is written and false is returned.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wrote = false;

        return wrote;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
    #endregion
}
