/*
 * Lobby UI helper reached through a static instance. Awake stores a default player name per
 * platform when none exists. Start sets the theme color, keeps the screen awake, wires the name
 * editor and the host browse buttons, and fades in the host button after 0.6 seconds. The other
 * methods show ready ticks, set sprites and levels, send the race length to the server, and reset
 * the UI when going back to the lobby scene. Per-player UI work sits in try/catch, so one failing
 * player only logs a stack trace and the loop goes on.
 */
using System.Collections.Generic;
using UnityEngine;
using Prototype.NetworkLobby;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Prototype.NetworkLobby
{
public partial class LobbyUtils : MonoBehaviour
{
	public GameObject multera, tapToPlayText, localLobbyPlayerJoinButton;
	public GameObject lobbySelfnameEditor, hostActivationBox, hostNameIndicator;
	public LobbyMainMenu lMainMenu;
	public static LobbyUtils _instance;
	public LobbyPlayer selfLobbyPlayer;
	public ThemeData currentThemeData;

	#region HOST_LIST_COMPONENTS
	[Space(5)]
	[Header ("host list component referrences")]
	public TextMeshProUGUI hostListtext;
	public Button hNextButton;
	public Button hPreviousbutton;
	#endregion

	void Awake()
	{
		
		_instance = GetComponent<LobbyUtils>();

		// Each block writes a default only when the key is missing or empty, so an existing name
		// is never overwritten.
		if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			if(!PlayerPrefs.HasKey("mulPlayerName") || PlayerPrefs.GetString("mulPlayerName") == string.Empty)
			{
				PlayerPrefs.SetString("mulPlayerName","TS_DEV");
				return;
			}
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{
			if(!PlayerPrefs.HasKey("mulPlayerName") || PlayerPrefs.GetString("mulPlayerName") == string.Empty)
			{
				PlayerPrefs.SetString("mulPlayerName","PLAYER_ANDROID");
				return;
			}
		}

		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(!PlayerPrefs.HasKey("mulPlayerName") || PlayerPrefs.GetString("mulPlayerName") == string.Empty)
			{
				PlayerPrefs.SetString("mulPlayerName","PLAYER_iOS");
				return;
			}
		}

	}

	void Start ()
	{
	
		Invoke("enableHostButtonInteractivity",0.6f);
		multera.GetComponent<Animation>().Play("fade out");
		Camera.main.backgroundColor = currentThemeData.camboxColor;
		Screen.sleepTimeout  = SleepTimeout.NeverSleep;
		// Clearing first leaves onNameChange as the only onEndEdit handler on the field.
		lobbySelfnameEditor.GetComponent<InputField>().onEndEdit.RemoveAllListeners();
		lobbySelfnameEditor.GetComponent<InputField>().onEndEdit.AddListener(onNameChange);
		toggleHostActiveBox(false);
		// The lambdas read s_Singleton.tsb at click time, not when they are wired.
		hNextButton.onClick.AddListener(()=>LobbyManager.s_Singleton.tsb.loadNextHost());
		hPreviousbutton.onClick.AddListener(()=>LobbyManager.s_Singleton.tsb.loadPreviousHost());
		localLobbyPlayerJoinButton.SetActive(false);
	}

	public void enableHostButtonInteractivity()
	{
		LobbyManager.s_Singleton.hostButton.transform.parent.gameObject.GetComponent<Animation>().Play("fade in");
	}

	public void proceedJoin()
	{
		// Acts only while not yet ready, so repeated taps do not restart the scene hook or send
		// ready again.
		if(!(selfLobbyPlayer.readyToBegin))
		{
			LobbyManager.s_Singleton.ntroy.attachRestartNetworkScene();
			selfLobbyPlayer.readyButton.transform.GetChild(0).gameObject.SetActive(true);
			selfLobbyPlayer.readyButton.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("fade in");
			selfLobbyPlayer.OnReadyClicked();
			tapToPlayText.SetActive(false);
			localLobbyPlayerJoinButton.GetComponentInChildren<TextMeshProUGUI>().text = "WAITING FOR OTHERS";

		}
	}

	public void onNameChange(string val)
	{
		Debug.Log("self name change"+val);
		selfLobbyPlayer.playerName = val;
		selfLobbyPlayer.nameInput.text = val;
		// The name is copied to the field and the input text before OnMyName is called with the
		// same value.
		selfLobbyPlayer.OnMyName(val);
	}

	public void toggleHostActiveBox(bool val)
	{
		hostActivationBox.SetActive(val);
	}

	public void resetHostingInfo()
	{
		hostNameIndicator.GetComponent<TextMeshProUGUI>().text = "HOST : ---";
	}
	
	public void fadeInAllPlayerTicks(List<LobbyPlayer> players)
	{
		foreach (var player in players)
		{
			if(player == null)
			continue;
			
			try{
					// The first child of readyButton is shown and faded in only when not already
					// active, so repeated calls do not replay the animation.
					if(!player.readyButton.transform.GetChild(0).transform.gameObject.activeInHierarchy)
					{
						player.readyButton.transform.GetChild(0).transform.gameObject.SetActive(true);
						player.readyButton.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("fade in");
					}
					
			}
			catch(System.Exception e)
			{
				Debug.Log(e.StackTrace);
			}
			
		}
	}

	public void setPlayerSprites(List<LobbyPlayer> players)
	{
		foreach (var player in players)
		{
			if(player == null)
			continue;
			
			bool isReady = player.GetComponent<LobbyPlayer>().readyFlag;
			// The color comes from the color button's Image and is then used to look up the theme
			// sprite.
			player.playerColor = player.colorButton.GetComponent<Image>().color;
			
			try{
					player.playerSpriteImage.sprite =  player.returnThemeDataByColor(player.playerColor).playerSprite;

					// This uses readyFlag, while setInitialOtherPlayerReadyStateSetter uses
					// readyToBegin and skips the active check.
					if(isReady == true && !player.readyButton.transform.GetChild(0).transform.gameObject.activeInHierarchy)
					{
						player.readyButton.transform.GetChild(0).transform.gameObject.SetActive(true);
						player.readyButton.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("fade in");
					}
					player.playerLeveltext.text =  player.playerLevel.ToString();
			}
			catch(System.Exception e)
			{
				Debug.Log(e.StackTrace);
			}		
		}
	}
	
	public void setInitialOtherPlayerReadyStateSetter(List<LobbyPlayer> players)
	{
		foreach (var player in players)
		{
			if(player == null)
			continue;
			
			try{
					if(player.readyToBegin)
					{
						player.readyButton.transform.GetChild(0).transform.gameObject.SetActive(true);
						player.readyButton.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("fade in");
					}
			}
			catch(System.Exception e)
			{
				Debug.Log(e.StackTrace);
			}
		}
	}

	public void notifyServer()
	{
		foreach (var player in LobbyPlayerList._instance._players)
		{
				// Only players with isServer set send the upper-cased race length stored in prefs.
				if(player.isServer)
				player.CmdSetRaceMode(PlayerPrefs.GetString("multiplayer race length").ToUpper());
		}
	}

	public void ResetLobbyStuff()
	{
		// Clearing currentAddr comes before backToLobby restarts the receiver.
		LobbyManager.s_Singleton.tsb.currentAddr = string.Empty;
		tapToPlayText.SetActive(true);
		localLobbyPlayerJoinButton.SetActive(false);
		tapToPlayText.GetComponent<TextMeshProUGUI>().text = "Finding hosts";
		localLobbyPlayerJoinButton.GetComponentInChildren<TextMeshProUGUI>().text = "TAP TO CONTINUE";
	}

	public void backToLobby()
	{
		// Order matters: reset the UI, restart the receiver, switch to the main menu panel, then
		// reload the "lobby" scene.
		ResetLobbyStuff();
		LobbyManager.s_Singleton.tsb.startReceiver();
		LobbyManager.s_Singleton.ChangeTo(LobbyManager.s_Singleton.mainMenuPanel);
		SceneManager.LoadScene("lobby");
	}

}//class
}
