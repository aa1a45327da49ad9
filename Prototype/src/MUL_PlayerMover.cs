using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Moves the local racer: a countdown, then hold to speed up to MaxSpeed and release to slow down,
/// as in the single-player mover. Crossing an obstacle's kattay recycles it and places the next one
/// from the host's list; touching the jenda finishes the race and shows the leaderboard.
/// </summary>
public class MUL_PlayerMover : NetworkBehaviour
{
	public bool isInCountDown = true, canMove, finishedRace;
	public float raceTime; // milliseconds
	public float barFilled; // 0 to 1 of Legend.totalRaceDistance
	public float Speed, MaxSpeed = 5f, Acceleration = 10f, Deceleration = 10f;
	public int countDown = 3;

	LocalSpawnner localSpawnner;

	IEnumerator Start()
	{
		if (!isLocalPlayer)
			yield break;
		Legend._instance.localPlayer = gameObject;
		RaceRegistry._instance.localPlayerPid = PlayerPrefs.GetString("playerId");
		localSpawnner = FindObjectOfType<LocalSpawnner>();
		GetComponent<MUL_Player>().switchCam(MUL_Player.camtype.self);
		GetComponent<NetworkSpawnner>().startSpawn();
		Legend._instance.IdentifyJenda();
		for (int i = countDown; i > 0; i--)
		{
			Legend._instance.countDownText.text = i.ToString();
			yield return new WaitForSeconds(1f);
		}
		Legend._instance.countDownText.text = string.Empty;
		for (int i = 0; i < Legend._instance.OBSTACLE_LENGTH; i++)
			localSpawnner.spawnNextObstacle();
		RBStickManager._instance.initialzeRaceSticks();
		BackBinder._instance.setState(BackBinder.UIState.MULUNPAUSE);
		isInCountDown = false;
		canMove = true;
	}

	void Update()
	{
		if (!isLocalPlayer)
			return;
		RBStickManager._instance.positionSticks();
		if (isInCountDown || finishedRace)
			return;
		// The race clock runs on while paused: the others keep racing.
		raceTime += Time.deltaTime * 1000f;
		// TouchPhase.Began is not counted, as in the single-player mover.
		if (canMove && Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved))
			Speed += Acceleration * Time.deltaTime;
		else
			Speed -= Deceleration * Time.deltaTime;
		Speed = Mathf.Clamp(Speed, 0f, MaxSpeed);
		transform.position = new Vector3(0, transform.position.y + (Speed * Time.deltaTime), 0);
		barFilled = Mathf.Clamp01(transform.position.y / Legend._instance.totalRaceDistance);
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "kattay")
		{
			col.transform.parent.gameObject.SetActive(false);
			localSpawnner.spawnNextObstacle();
		}
		if (col.gameObject.tag == "jenda" && !finishedRace)
		{
			finishedRace = true;
			canMove = false;
			WinCalculator._instance.CmdUpdateTouchCount();
			// The rank text's panel holds the leaderboard and the buttons after the race.
			Legend._instance.playerFinalRankText.transform.parent.gameObject.SetActive(true);
			GetComponent<MulLeaderBoardManager>().generateLeaderboard();
			// The others finish or leave later: the board follows them.
			InvokeRepeating("updateLeaderboard", 1f, 1f);
		}
	}

	void updateLeaderboard()
	{
		RaceRegistry._instance.scanAndUpdatePlayers();
		RaceRegistry._instance.setLeaderBoard(RaceRegistry._instance.localPlayerPid);
	}
}
