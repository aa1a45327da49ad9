/*
 * Drives the ticket store panel: it shows the player's ticket count, buys ticket packs through the
 * IAP handler and gates a rewarded ad behind a wait time. To gate the ad it asks the server how
 * many seconds have passed since the last ad. Below AD_WAIT_TIME it hides the watch box and runs a
 * one-second countdown, and isTimerRunning keeps a second countdown from starting. Granted tickets
 * are posted, logged, animated upward from cachedTickets and then fetched again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CI.HttpClient;
using System;
using TMPro;

public partial class TicketStoreManager : MonoBehaviour
{
	public GameObject storeParent, watchAdBox;
	public static TicketStoreManager _instance;
	HttpClient HtClient = new HttpClient();
	public int dummyTimer;

	public TextMeshProUGUI timerText;
	public TextMeshProUGUI ticketInfoText;
	public UnityEngine.UI.Button watchAdButton;

	/// <summary>
	/// Holds the last count shown, which incrementTickets uses as the start of its count-up
	/// animation.
	/// </summary>
	private int cachedTickets;
	public int AD_WAIT_TIME = 120;

	private const string SERVER_PASS = "YOUR_SERVER_PASS";
	
	// Singleton class
	private void Awake()
	{
		_instance = this.GetComponent<TicketStoreManager>();
	}
	void Start () {
		watchAdBox.SetActive(false);
		timerText.gameObject.SetActive(true);
		timerText.text = "---";
	}
	
	public void ToggleStore(bool val)
	{
		// The store opens only when val is true and it is closed; every other call fades it out,
		// even val true on an open store.
		if (val && (!storeParent.activeInHierarchy)) {
			storeParent.SetActive (true);
			getTickets ();
			StartCoroutine (initAdPanel ());
			storeParent.GetComponent<Animation> ().Play ("fade in");
			BackBinder._instance.setState (BackBinder.UIState.MULSTORE);
		} else {
			storeParent.GetComponent<Animation> ().Play ("fade out");
			// The delay equals the fade-out clip length, so the panel is disabled only after the
			// animation ends.
			Invoke ("disableStore",storeParent.GetComponent<Animation> ().GetClip ("fade out").length);
		}
	}
	public void disableStore()
	{
		storeParent.SetActive (false);
		BackBinder._instance.setState (BackBinder.UIState.MULLOBBY);
	}

	public void setCurrentTickets(int k)
	{
		ticketInfoText.text = string.Format ("YOU HAVE {0} x",k);
		cachedTickets = k;
	}

	IEnumerator AnimateTicketsText (int a, int b)
	{
		yield return new WaitForSeconds (0.4f);
		int temp = a;
		float delayTween = 0;
		while (temp <= b) {
			setCurrentTickets(temp);

			// Far from b, values advance without waiting except at multiples of 10, which also
			// skip ten. For a=10 and b=100, 11 to 19 pass in one frame, 20 jumps to 30, and 40
			// jumps to 50. The jump never passes b, because it happens only while more than 50
			// remain.
			if ((b - temp) > 50) {
				temp += 1;
				if (temp % 10 == 0) {
					AudioManager._instance.playTicketIncrement ();
					temp += 10;
					yield return new WaitForSeconds (0.02f);
				}
			} else {
				AudioManager._instance.playTicketIncrement ();

				yield return new WaitForSeconds (0.02f + delayTween);
				temp += 1;
				// The delay grows as the target nears: with b=100 and temp now 99, it adds 0.2/4 =
				// 0.05 s.
				delayTween += 0.2f / Mathf.Pow((b - temp + 1), 2);
			}
		}
		OnlinePanelManager._instance.initTexts();
	}

	public void buyTicketPack1()
	{
		IAP_Manager.IAPHandler.BuyItem (IAP_Manager.IAPHandler.getProduct ("ticket pack 1"));
	}
	public void buyTicketPack2()
	{
		IAP_Manager.IAPHandler.BuyItem (IAP_Manager.IAPHandler.getProduct ("ticket pack 2"));
	}
	public void buyTicketPack3()
	{
		IAP_Manager.IAPHandler.BuyItem (IAP_Manager.IAPHandler.getProduct ("ticket pack 3"));
	}
	public void buyTicketPack4()
	{
		IAP_Manager.IAPHandler.BuyItem (IAP_Manager.IAPHandler.getProduct ("ticket pack 4"));
	}

	public void watchVideoAd()
	{
		// The button is enabled again only by a failed server check or a finished countdown.
		watchAdButton.interactable = false; 

		Prototype.NetworkLobby.LobbyManager.s_Singleton.showLoadingScreenWithMessage("Loading Ad.Please wait");
		StartCoroutine(checkForAdServerTimer());
	}

	public void showAd()
	{
		Prototype.NetworkLobby.LobbyManager.s_Singleton.disableUI ();
		if (Application.platform == RuntimePlatform.Android) {
			AdManager._instance.showUnityAd();
		} else {
			AdManager._instance.ShowRewardBasedVideo();
		}
	}

	public IEnumerator initAdPanel()
	{
		yield return new WaitForSeconds (1f);
		HtClient.Post (new Uri (ServerURLS.GET_ADTS), SLUtils.mulBaseRequestForm, r => {
			if (r.IsSuccessStatusCode) {
				// The body must be a plain integer; otherwise int.Parse throws and the rest of the
				// callback is skipped.
				int secondsSinceLastAd = int.Parse(r.Data);//seconds since the last ad, from the server
				Debug.Log("Time diff from server "+secondsSinceLastAd);
				if(secondsSinceLastAd >= AD_WAIT_TIME)
				{
					timerText.gameObject.SetActive(false);
					//show watch ad button directly
					watchAdBox.SetActive(true);
				}
				else
				{
					timerText.gameObject.SetActive(true);
					watchAdButton.interactable = false; //disbale watchad button
					// With AD_WAIT_TIME at 120 and 45 seconds since the last ad, 75 seconds
					// remain. This overwrites dummyTimer even when a countdown is already running,
					// and that countdown continues from the new value.
					dummyTimer = AD_WAIT_TIME - secondsSinceLastAd;
					watchAdBox.SetActive(false);
					//disable watch panel
					timerText.transform.parent.gameObject.GetComponent<CanvasGroup>().alpha = 0.6f;
					Debug.Log("Starting timer");
					if(!isTimerRunning)
					StartCoroutine(runAdTimer());
				}
			} else {
				Debug.Log ("Error getting ADTS");
			} 
		});

	}

	public IEnumerator checkForAdServerTimer()
	{
		yield return new WaitForSeconds (1f);
		HtClient.Post (new Uri (ServerURLS.GET_ADTS), SLUtils.mulBaseRequestForm, r => {
			if (r.IsSuccessStatusCode) {
				int secondsSinceLastAd = int.Parse(r.Data);//seconds since the last ad, from the server
				// Unlike initAdPanel, this path plays the ad at once when enough time has passed.
				if(secondsSinceLastAd >= AD_WAIT_TIME)
				{
					timerText.gameObject.SetActive(false);
					//show ad on server
					showAd();
				}
				else
				{
					Prototype.NetworkLobby.LobbyManager.s_Singleton.disableUI();
					// The values are set only when no countdown is running, so a running countdown
					// keeps its remaining time.
					if(!isTimerRunning)
					{
						timerText.gameObject.SetActive(true);
						watchAdButton.interactable = false; //disbale watchad button
						dummyTimer = AD_WAIT_TIME - secondsSinceLastAd;
						watchAdBox.SetActive(false);
						//disable watch panel
						timerText.transform.parent.gameObject.GetComponent<CanvasGroup>().alpha = 0.6f;
						StartCoroutine(runAdTimer());
					}
				}
			} else {
				Debug.Log ("Error getting ADST");
				Prototype.NetworkLobby.LobbyManager.s_Singleton.disableUI();
				watchAdButton.interactable = true;
			} 
		});

	}

	public bool isTimerRunning;
	public IEnumerator runAdTimer()
	{
		while(dummyTimer > 0)
		{
			isTimerRunning = true;
			dummyTimer--;
			watchAdButton.interactable = false;
			// Shows the remaining time as minutes and seconds: 75 drops to 74 and shows 01:14.
			timerText.text = string.Format("{00:00}:{1:00}",Mathf.Floor(dummyTimer/60),dummyTimer%60);
			if(dummyTimer == 0)
			{
				isTimerRunning = false;
				timerText.transform.parent.gameObject.GetComponent<CanvasGroup>().alpha = 1f;
				Debug.Log("TIMER ended  ");
				watchAdButton.interactable = true;
				watchAdBox.SetActive(true);
				timerText.text = "WATCH AD";
				timerText.gameObject.SetActive(false);
				CancelInvoke("runAdTimer");
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public void updateServerAdTime()
	{
			HtClient.Post (new Uri (ServerURLS.UPDATE_ADTS), SLUtils.mulBaseRequestForm, r => {
				if (r.IsSuccessStatusCode) {
					Debug.Log("adts updated : "+r.Data);
					// Querying the ad time again makes the panel follow the server's new time.
					StartCoroutine(checkForAdServerTimer());
				} else {
					Debug.Log ("Error updating adts");
				} 
		});
	}


	public void incrementTickets(int val,int mode)
	{
		FormUrlEncodedContent c = new
			FormUrlEncodedContent(new Dictionary<string, string>(){ { "PLAYER_ID",PlayerPrefs.GetString("playerId")}, { "PASS",SERVER_PASS},{"TICKETS",val.ToString()}});
		HtClient.Post (new Uri (ServerURLS.INCREMENT_TICKETS), c, r => {
			if (r.IsSuccessStatusCode) {
				Debug.Log("tickets incremented for pid : "+PlayerPrefs.GetString("playerId"));
				//tickets txt values base - increment
				StartCoroutine(AnimateTicketsText(cachedTickets,cachedTickets + val));
				OnlinePanelManager._instance.initTexts();
				LogTickets(val,mode);
				//refresh
				getTickets();
			} else {
				Debug.Log ("Could not increment tickets for : "+PlayerPrefs.GetString("playerId"));
			}
		});
	}

	public void LogTickets(int val,int mode)
	{
		FormUrlEncodedContent c =
			new FormUrlEncodedContent (new Dictionary<string, string> () {
				{ "PLAYER_ID", PlayerPrefs.GetString ("playerId") },
				{ "PASS", SERVER_PASS },
				{ "TICKETS", val.ToString () },
				{ "MODE" , mode.ToString()}	
			});
		HtClient.Post (new Uri (ServerURLS.TICKET_LOG_URL), c, r => {
			if (r.IsSuccessStatusCode) {
				Debug.Log ("ticket log updated");
			} else {
				Debug.Log ("Could not update ticket log");
			}
		});
	}

	public void getTickets()
	{
		HtClient.Post (new Uri (ServerURLS.GET_TICKETS), SLUtils.mulBaseRequestForm, r => {
			if (r.IsSuccessStatusCode) {
				setCurrentTickets(int.Parse(r.Data));
			} else {
				Debug.Log ("error getting points  ");
			} 
		});
	}


}
