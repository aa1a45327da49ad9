/*
 * Draws a race-progress bar for the other racers, where each remote player gets one UI stick whose
 * horizontal position follows that player's progress. initialzeRaceSticks hides every stick, then
 * cachePlayers shows one stick per non-local tagged Player and records the stick-to-player
 * pairing. resetSticks then moves the sticks to the start, and colorSticks copies colors and fills
 * the pid and name lookups. positionSticks later moves the sticks from that pairing, while
 * grayOutLeftPlayer uses the pid lookups to mark a player who left.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class RBStickManager : MonoBehaviour
{
    public GameObject[] sticks;
    public List<GameObject> playerList;
    public Dictionary<GameObject, GameObject> playerStickPair;
    public Dictionary<GameObject, string> stickPidPair;
    public static RBStickManager _instance;
    public float minPosX;
    public float maxPosX;
    public float initY;
    public int playerCount;
    public Dictionary<string, string> pidNamePair;
    private float playerDistanceFinished;
    private float stickPos;
    private float playerDistRatio;
	
	/// <summary>
	/// The collections are created in the constructor so they exist before Awake or any other
	/// method uses them.
	/// </summary>
	public RBStickManager()
	{
		playerList = new List<GameObject>();
		playerStickPair = new Dictionary<GameObject, GameObject>();
		stickPidPair = new Dictionary<GameObject, string>();
		pidNamePair = new Dictionary<string, string>();
	}

    void Awake()
    {
        // This is a static handle, and if several instances wake, the last one is kept.
        _instance = GetComponent<RBStickManager>();
    }

    public void initialzeRaceSticks()
    {
        toggleSticks(false);
        cachePlayers();
        resetSticks();
        colorSticks();
    }

    public void toggleSticks(bool val)
    {
        for (int i = 0; i < sticks.Length; i++)
        {
            sticks[i].SetActive(val);
        }
    }

    public void resetSticks()
    {
        for (int i = 0; i < sticks.Length; i++)
        {
            sticks[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(minPosX, initY, 0);
        }
    }

    public void cachePlayers()
    {
        playerList.Clear();
        int stickCunter = 0;
        // Sticks are handed out in array order by the counter, so the sticks array needs at least
        // as many entries as there are remote players.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (!go.GetComponent<MUL_Player>().isLocalPlayer)
            {
                playerList.Add(go);
                //enable sticks for number of players, excluding local player
                sticks[stickCunter].SetActive(true);
                playerStickPair.Add(sticks[stickCunter], go);
                stickCunter++;
            }
        }
    }

    public void enableAnimators()
    {
        for (int i = 0; i < sticks.Length; i++)
        {
            sticks[i].GetComponent<Animator>().enabled = true;
        }
    }

    public void colorSticks()
    {
        foreach (KeyValuePair<GameObject, GameObject> kvp in playerStickPair)
        {
            // Subtracting (0,0,0,1) keeps the trail's RGB and lowers its alpha by one.
            kvp.Key.GetComponent<Image>().color = kvp.Value.GetComponent<MUL_Player>().trailColor - new Color(0, 0, 0, 1);

            stickPidPair[kvp.Key] = kvp.Value.GetComponent<MUL_Player>().pid;
            pidNamePair[kvp.Value.GetComponent<MUL_Player>().pid] = kvp.Value.GetComponent<MUL_Player>().playerName;
        }
    }

    public void grayOutLeftPlayer(string pid)
    {
        if (string.IsNullOrEmpty(pid))
        {
            return;
        }

        // Every stick whose pid matches is grayed and announced, using the name captured in
        // colorSticks.
        foreach (KeyValuePair<GameObject, string> kvp in stickPidPair)
        {
            if (kvp.Value == pid)
            {
                kvp.Key.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                MultiplayerTipManager._instance.setTextAndAnimate(pidNamePair[pid] + " left game");
            }
        }
    }

    public void positionSticks()
    {
        foreach (KeyValuePair<GameObject, GameObject> kvp in playerStickPair)
        {
            // Entries whose player object has been destroyed compare equal to null and are
            // skipped, which leaves their stick where it was.
            if (kvp.Value != null)
            {
                // This works out to (maxPosX - minPosX) * barFilled; e.g. minPosX 0, maxPosX 500
                // and barFilled 0.4 give an offset of 200.
                float playerStickDiff = (maxPosX - minPosX) / 100 * (kvp.Value.GetComponent<MUL_PlayerMover>().barFilled * 100);
                if (!kvp.Value.GetComponent<MUL_PlayerMover>().finishedRace)
                {
                    kvp.Key.GetComponent<RectTransform>().anchoredPosition = new Vector2(minPosX + playerStickDiff, initY);
                }
                if (kvp.Value.GetComponent<MUL_PlayerMover>().finishedRace)
                {
                    kvp.Key.GetComponent<RectTransform>().anchoredPosition = new Vector2(maxPosX, initY);
                }
                // Each stick's animator is switched on the first time the stick sits past the
                // start position.
                if (kvp.Key.GetComponent<RectTransform>().anchoredPosition.x > minPosX && !kvp.Key.GetComponent<Animator>().enabled)
                {
                    kvp.Key.GetComponent<Animator>().enabled = true;
                }
            }
        }
    }
}
