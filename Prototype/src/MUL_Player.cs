/*
 * Networked player that syncs its name, trail color and id, and styles its own visuals. The local
 * player draws on sorting layer "2" in full color; remote players draw on layer "1" and are faded.
 * Start sends the stored id to the server when running as a client, disables remote colliders, and
 * after half a second applies name, colors, camera background and a sprite chosen by trail color.
 * If a player who has not finished the race is destroyed, the registry is notified. On a null
 * graphics device, the player is also recorded as left with a time offset.
 */
using UnityEngine;
using UnityEngine.Networking;
using Prototype.NetworkLobby;
using UnityEngine.SceneManagement;
using TMPro;
public partial class MUL_Player : NetworkBehaviour
{
	[SyncVar(hook = "onTrailColorChanged")]
	public Color trailColor;
	public GameObject selftext, selfTrail, selfSprite, selfCam;
	/// <summary>
	/// Every player's Awake overwrites this, so it holds whichever player woke last.
	/// </summary>
	public static MUL_Player _instance;
	public enum camtype {main,self};

	[SyncVar]
	public string obstacleString;

	[SyncVar(hook = "OnNameChanged")]
	public string playerName;

	[SyncVar]
	public string pid;

	public ThemeData current;
	public bool playerEnabled;

	void Awake()
	{
		_instance = GetComponent<MUL_Player>();
	}

	public void OnDestroy()
	{
		if(!GetComponent<MUL_PlayerMover>().finishedRace)
		{
			RaceRegistry._instance.notifyIfLeft(pid);
			if(SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Null)
			{
				Debug.Log("adding "+pid+" to left list");
				// The adder drops by 100 before each use, so the first leaver is stored with
				// raceTime - 100 and the second with raceTime - 200.
				SeverManager._instance.exitTimeAdder -= 100;
				SeverManager._instance.leftPlayers.Add(pid,GetComponent<MUL_PlayerMover>().raceTime + SeverManager._instance.exitTimeAdder);
			}
		}
	}

	public void onTrailColorChanged(Color val)
	{
		if(!isLocalPlayer)
		{
			trailColor = val;
			// Subtracting 0.5 alpha fades remote text and trail start, e.g. alpha 1 becomes 0.5.
			selftext.GetComponent<TextMeshPro>().color = trailColor - new Color(0f,0f,0f, 0.5f);
			selfTrail.GetComponent<TrailRenderer>().startColor = trailColor - new Color(0f,0f,0f, 0.5f); ;
			
		}
		if(isLocalPlayer)
		{
			trailColor = val;
			selftext.GetComponent<TextMeshPro>().color = trailColor;
			selfTrail.GetComponent<TrailRenderer>().startColor = trailColor;
			selfTrail.GetComponent<TrailRenderer>().endColor = trailColor;
		}
	}

	
	
	public void OnNameChanged(string val)
	{
		playerName = val;
		gameObject.name = playerName;
		selftext.GetComponent<TextMeshPro>().text = playerName;
	}


	void Start()
	{
		if(isLocalPlayer)
		{
			selfSprite.GetComponent<SpriteRenderer>().sortingLayerName = "2";
			selfTrail.GetComponent<TrailRenderer>().sortingLayerName = "2";
			pid = PlayerPrefs.GetString("playerId");
			if(!isServer)
			CmdUpdatePid(pid);
		}
		else
		{
			selfSprite.GetComponent<SpriteRenderer>().sortingLayerName = "1";
			selfTrail.GetComponent<TrailRenderer>().sortingLayerName = "1";
		}

		// EnablePlayer runs whenever the flag is false, and the flag is left false afterwards.
		if(!playerEnabled)
		{
			EnablePlayer();
			playerEnabled = false;
		}

		Invoke("changePlayerDetails",0.5f);
	}
	
	private void changePlayerDetails()
	{ 
		gameObject.name = playerName;
		if(!isLocalPlayer)
		selfSprite.GetComponent<SpriteRenderer>().color -= new Color(0f,0f,0f,200f/255f);
		selftext.GetComponent<TextMeshPro>().text = playerName;
		
		if(!isLocalPlayer)
		{
			selftext.GetComponent<TextMeshPro>().color = trailColor;
			selfTrail.GetComponent<TrailRenderer>().colorGradient = returnSemiTransparentTrailGradiant(trailColor);
		}
		
		if(isLocalPlayer)
		{
			selftext.GetComponent<TextMeshPro>().color = trailColor;
			selfTrail.GetComponent<TrailRenderer>().startColor = trailColor;
			selfTrail.GetComponent<TrailRenderer>().endColor = trailColor;
		}
		selfCam.GetComponent<Camera>().backgroundColor = Legend._instance.currentThemeData.camboxColor;
		selfSprite.GetComponent<SpriteRenderer>().sprite = Legend._instance.returnPlayerSpriteByTrailColor(trailColor);
	}
	
	
	/// <summary>
	/// Keeps the target's color at both ends but replaces its alpha with a constant 0.7.
	/// </summary>
	public Gradient returnSemiTransparentTrailGradiant(Color target)
	{
		Gradient gr = new  Gradient();
			
		GradientColorKey[] c = new GradientColorKey[2];
		c[0].color = target;
		c[0].time = 0.0f;
		c[1].color = target;
		c[1].time = 1.0f;
		
		GradientAlphaKey[] a = new GradientAlphaKey[2];
		a[0].alpha = 0.7f;
		a[0].time = 0.0f;
		a[1].alpha = 0.7f;
		a[1].time = 1.0f;
		
		
		gr.SetKeys(c,a);
		
		return gr;
	}


	[Command]
	public void CmdUpdatePid(string p)
	{
		pid = p;
	}
	
	public void switchCam(camtype c)
	{
		if(c == camtype.main)
		{
			Legend._instance.mainCamera.SetActive(true);
			selfCam.SetActive(false);
		}
		else
		{
			Legend._instance.mainCamera.SetActive(false);
			selfCam.SetActive(true);
		}
			
		
	}
	

			 public void OnChangeString(string k)
		{
			Legend._instance.obsString = obstacleString;
		}
		
		

	void EnablePlayer()
	{
		// Remote copies lose their child collider, so only the local player's collider stays
		// active on this client.
		if(!isLocalPlayer)
		{
			gameObject.GetComponentInChildren<PolygonCollider2D>().enabled = false;
		}
		
	}

	/// <summary>
	/// Each of the length characters comes from codes 33 to 125, because Random.Range excludes its
	/// int maximum. This gives printable ASCII without space.
	/// </summary>
	public string RandomString(int length = 8)
	{
		string s = string.Empty;
		for(int i = 0; i < length; ++i)
		{
			s += (char)(Random.Range(33,126));
		}

		return s;
	}
	void DisablePlayer()
	{

	}
}
