/*
 * Runs the referral flow: it builds an eleven-character referral code from the signed-in player's
 * name and id, stores it in PlayerPrefs, posts it to the server and shares it with a message
 * through the native share sheet. It also posts codes entered by other players to the server and
 * reacts to the server's plain text reply. Each request is a form post whose callback updates
 * shared GameData flags and the loading screen text. The theme path registers the player first and
 * only then checks the code. Because the instance is kept across scene loads, disableLoadingScreen
 * decides whether to close the lobby's loading UI or the main scene's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Text;
using CI.HttpClient;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;

public class ReferralManager : MonoBehaviour {

	/// <summary>
	/// Static handle to this component, set in Awake.
	/// </summary>
	public static ReferralManager _instance;
	/// <summary>
	/// Shared game state. It supplies the player id sent with every request and holds the flags and
	/// totals that the referral checks read and write.
	/// </summary>
	public GameData currentGameData;
	/// <summary>
	/// The message is joined straight onto the code when shared, so the trailing space is what
	/// separates them.
	/// </summary>
	[Header("LEAVE A SINGLE SPACE AT THE END")]
	[Multiline]
	public string referralMessage;

	void Awake () {
		// Kept alive across scene loads, so delayed callbacks and coroutines can still reach the
		// lobby or main scene UI.
		_instance = this.GetComponent<ReferralManager>();
		DontDestroyOnLoad(this.gameObject);
	}

	public void saveReferralKey () {

		// Without a player id there is nothing to build the code from, so the player is sent to
		// sign in first.
		if(currentGameData.currentPlayer.pid==string.Empty){
			
			SLUtils.showMessageBox("Please Login into google play games(see settings screen)");
			return;
		}
		// An empty player name also means no code, and the method returns without a message.
		if(string.IsNullOrEmpty(NPBinding.GameServices.LocalUser.Name)){
			return;
		}
		//create a key code from your name and pid
		string generatedKeyCode = string.Empty; 
		// For a name over 8 characters, the first 8 are kept and the last 3 pid characters are
		// added, e.g. "PlayerOne" with pid ending "789" gives "playeron789".
		if(NPBinding.GameServices.LocalUser.Name.Length>8){
		generatedKeyCode =NPBinding.GameServices.LocalUser.Name.Substring(0,8)+currentGameData.currentPlayer.pid.Substring(currentGameData.currentPlayer.pid.Length - 3);
		}else{
		 // For a shorter name, pid characters fill it up to 11, e.g. "Ace" takes the first 8 pid
		 // characters. The pid must be at least 11 minus the name length long.
		 generatedKeyCode = NPBinding.GameServices.LocalUser.Name+currentGameData.currentPlayer.pid.Substring(0,11-NPBinding.GameServices.LocalUser.Name.Length);
		}
	//lower case
		generatedKeyCode= generatedKeyCode.ToLower();
		Debug.Log("CURRENT USER CODE "+generatedKeyCode);
		// The stored value is what commitCode posts and ReferFriend shares, so it is saved before
		// the post.
		PlayerPrefs.SetString("ReferralCode",generatedKeyCode);
	//save it to server
		commitCode();
	}


	public void commitCode(){
		var postData = new Dictionary<string,string>();
		// The code is read back from PlayerPrefs, so saveReferralKey must have stored one first.
		postData.Add("RCODE",PlayerPrefs.GetString("ReferralCode"));
		postData.Add("PLAYER_ID",currentGameData.currentPlayer.pid);
		postData.Add("PASS","YOUR_SERVER_PASS");
		var content = new FormUrlEncodedContent(postData);
		var http = new HttpClient ();
		http.Post (new Uri(ServerURLS.SAVE_REFERRAL_CODE_URL), content, r => {
			if (r.IsSuccessStatusCode ) {
				// A "fail" body means the server refused. Any other body on a success status
				// counts as updated. Either result is only logged.
				if (r.Data == "fail"){
					Debug.Log("Could not update referral code");
				}else{
					Debug.Log("referral code updated");
					
				}
			}else{
				Debug.Log("Could not update referral code");
			}
		});
	}




//refer a friend. 
	public void ReferFriend () {
		if(string.IsNullOrEmpty(PlayerPrefs.GetString("ReferralCode"))){
			saveReferralKey();
			// Without a sign-in and a player name no code is made, and there is nothing to share.
			if(string.IsNullOrEmpty(PlayerPrefs.GetString("ReferralCode")))
				return;
		}
		//make share view 
		var share = new ShareSheet ();
		share.Text = referralMessage +  PlayerPrefs.GetString("ReferralCode");

		NPBinding.UI.SetPopoverPointAtLastTouchPosition ();
		NPBinding.Sharing.ShowView (share, FinishedSharing);
	}

	// Check share operation result
	void FinishedSharing (eShareResult _result)
	{
		// The same line is logged whatever _result holds.
		Debug.Log("Referral sent successfully ");
	}



	// ------ verify a key code. 
	public void verifyReferral(string refMsg){
		string extractedKeyCode = string.Empty;
		// The loading screen opens first. Every exit below closes it through disableLoadingScreen.
		Prototype.NetworkLobby.LobbyManager.s_Singleton.showLoadingScreenWithMessage("Verifying Referral...");
		try {
				extractedKeyCode = refMsg;
		} catch(Exception e) {
			Debug.Log("error while extracting key code -> "+e.Message);
			Prototype.NetworkLobby.LobbyManager.s_Singleton.setText("INVALID CODE!.Please make sure that you have entered entire message from your friend.");
			// Entry reopens at 3.2 s, just after the loading screen closes at 3 s.
			Invoke("showReferralCodeEntry",3.2f);
			StartCoroutine(disableLoadingScreen(3f));
			return;
		}
		print("Extracted code is:"+extractedKeyCode);
		//check for invalid text 
		if(string.IsNullOrEmpty(extractedKeyCode)){
			Prototype.NetworkLobby.LobbyManager.s_Singleton.setText("INVALID CODE!.Please make sure that you have entered entire message from your friend.");
			StartCoroutine(disableLoadingScreen(3f));
			return;
		}
		var postData = new Dictionary<string,string>();
		postData.Add("RCODE",extractedKeyCode);
		postData.Add("PLAYER_ID",currentGameData.currentPlayer.pid);
		postData.Add("PASS","YOUR_SERVER_PASS");
		var content = new FormUrlEncodedContent(postData);
		var http = new HttpClient ();
		http.Post (new Uri(ServerURLS.PROCESS_REFERRAL_CODE_URL), content, r => {
			if (r.IsSuccessStatusCode ) {
				if(r.Data=="FAIL"){
					Prototype.NetworkLobby.LobbyManager.s_Singleton.setText("FAILED!.Please try again.");
					StartCoroutine(disableLoadingScreen(3f));
					return ;
				}
				if(r.Data=="NOT FRESH"){
					Prototype.NetworkLobby.LobbyManager.s_Singleton.setText("Sorry,You are an existing player");
					// An existing player is still marked as having had the first online
					// multiplayer turn.
					currentGameData.isFirstTimeOnlineMultiplayer=true;
					StartCoroutine(disableLoadingScreen(3f));
					return ;
				}
				if(r.Data=="INVALID_CODE"){
					// Clearing the flag and reopening code entry lets the player try another code.
					currentGameData.isFirstTimeOnlineMultiplayer=false;					
					Invoke("showReferralCodeEntry",3.2f);
					Debug.Log("received invalid code from server");				 
					Prototype.NetworkLobby.LobbyManager.s_Singleton.setText("INVALID CODE!.Please make sure that you have entered the correct code");
					StartCoroutine(disableLoadingScreen(3f));
					
					return ;
				}
				
			   if(r.Data=="SUCCESS"){
					currentGameData.isFirstTimeOnlineMultiplayer=true;
					Prototype.NetworkLobby.LobbyManager.s_Singleton.setText("Code applied successfully.You have received +5 tickets ");
					// The ticket animation matches the +5 in the message above.
					Prototype.NetworkLobby.LobbyManager.s_Singleton.playChangeTickets(5);
					StartCoroutine(disableLoadingScreen(3f));
					return ;
				}else{
					// An unrecognized reply closes the loading screen at once, with no message
					// shown.
					Debug.Log("Some weird error ");
					StartCoroutine(disableLoadingScreen(0f));	
				}		
				
			}else{
				Debug.Log("Could not update referral code");
				// A failed HTTP status also closes the screen with no delay.
				StartCoroutine(disableLoadingScreen(0f));
			}
		});
	}
	
	

//*******************************************************************************************
//this method is returns after it has registered player on server
	public void tryRegisterPlayerAndStart (string refMsg) {
		// Registers the player on the server. The theme code is checked only after the server
		// replies.
		LoadingScreen._instance.showLoadingScreenWithMessage("Setting up player profile...");
		var postData = new Dictionary<string,string>();
		postData.Add("PASS","YOUR_SERVER_PASS");
		postData.Add("PLAYER_ID",currentGameData.currentPlayer.pid);
		postData.Add("NAME",NPBinding.GameServices.LocalUser.Name);
		var content = new FormUrlEncodedContent(postData);
		var http = new HttpClient ();
		http.Post (new Uri(ServerURLS.INIT_PLAYER), content, r => {
			
			if (r.IsSuccessStatusCode ) {
			if(r.Data=="NON"){
				LoadingScreen._instance.disableUI();
				
				SLUtils.showMessageBox("connection error.Please try again");
			}else if(r.Data=="SUCCESS"||r.Data=="FAIL"){
				
				
				// Both SUCCESS and FAIL replies from registration lead on to the theme code check.
				// NON and any other reply stop here with a message box.
				Debug.Log("Player setup : success starting referral ");
				verifyThemeReferral(refMsg);
			}else{
				LoadingScreen._instance.disableUI();
				SLUtils.showMessageBox("Cant connect to server.Please try again");
				return ;
			}
			}else{
				LoadingScreen._instance.disableUI();
				Debug.Log("RequestFailed");	
				SLUtils.showMessageBox("Server Error.Please try again");
			}
		});
	}



//       _____ This is a verification for theme share codes  ______________
	public void verifyThemeReferral(string refMsg){
		string extractedKeyCode = string.Empty;
		// The loading screen used here is LoadingScreen, unlike the lobby screen used in
		// verifyReferral.
		LoadingScreen._instance.showLoadingScreenWithMessage("Verifying Referral...");
		try {
				extractedKeyCode = refMsg;
		} catch(Exception e) {
			Debug.Log("error while extracting key code  "+e.Message);
			LoadingScreen._instance.setText("INVALID CODE!.Please make sure that you have entered entire message from your friend.");
			StartCoroutine(disableLoadingScreen(3f));
			return;
		}
		print("Extracted code is:"+extractedKeyCode);
		//check for invalid text 
		if(string.IsNullOrEmpty(extractedKeyCode)){
			LoadingScreen._instance.setText("INVALID CODE!.Please make sure that you have entered entire message from your friend.");
			StartCoroutine(disableLoadingScreen(3f));
			
			return;
		}
		// This is a local check made before any request. A total of 501 is turned away as an
		// existing player, while 500 still goes on.
		if(currentGameData.total>500){
			LoadingScreen._instance.showLoadingScreenWithMessage("Sorry,You are an existing player");
			StartCoroutine(disableLoadingScreen(3f));
			return;
		}
		
		var postData = new Dictionary<string,string>();
		postData.Add("RCODE",extractedKeyCode);
		postData.Add("PLAYER_ID",currentGameData.currentPlayer.pid);
		postData.Add("PASS","YOUR_SERVER_PASS");
		var content = new FormUrlEncodedContent(postData);
		var http = new HttpClient ();
		http.Post (new Uri(ServerURLS.PROCESS_THEME_REFERRAL), content, r => {
			if (r.IsSuccessStatusCode ) {
				print("---------"+r.Data);
				if(r.Data=="FAIL"){
					LoadingScreen._instance.setText("FAILED!.Please try again.");
					StartCoroutine(disableLoadingScreen(3f));
					return ;
				}
				if(r.Data=="NOT FRESH"){
					LoadingScreen._instance.setText("Sorry,You are an existing player");
					StartCoroutine(disableLoadingScreen(3f));
					return ;
				}
				if(r.Data=="INVALID_CODE"){
					Debug.Log("received invalid code from server");				 
					LoadingScreen._instance.setText("INVALID CODE!.Please make sure that you have entered the correct code");
					StartCoroutine(disableLoadingScreen(3f));
					
					return ;
				}
				
			   if(r.Data=="SUCCESS"){
					// Only a successful theme code sets the flag. The other replies leave GameData
					// unchanged.
					currentGameData.isFirstTimeOnlineMultiplayer=true;
					LoadingScreen._instance.setText("Code applied successfully.You got 5 tickets for sineline multiplayer and your friend got a new theme");
					StartCoroutine(disableLoadingScreen(3f));
					return ;
				}else{
					Debug.Log("Some weird error ");
					// An unrecognized reply closes the loading screen at once.
					StartCoroutine(disableLoadingScreen(0f));	
				}		
				
			}else{
				Debug.Log("Connection error.Please try again");
				StartCoroutine(disableLoadingScreen(0f));
			}
		});//end of post method 
	}
	
	
	
	//---------------------------------
	public void showReferralCodeEntry () {

		// This is called by name through Invoke, possibly after a scene change, so it acts only
		// while the lobby is active.
		if(SceneManager.GetActiveScene().name!="lobby"){//but we are not in this scene
			return ;
		}
		OnlinePanelManager._instance.showReferralEntry();
	}
	
	
	
	public IEnumerator disableLoadingScreen (float delay) {
		//only if we are in lobby or main
		string S_NAME=SceneManager.GetActiveScene().name;
		
		// Only the lobby and main scenes have a loading UI to close. In any other scene the
		// coroutine ends at once.
		if(S_NAME!="lobby" && S_NAME!="main"){//but we are not in this scene
			yield break;
		}
		// The scene name was read before the wait, so the UI chosen below belongs to the scene
		// that was active when the coroutine started.
		yield return new WaitForSeconds(delay);
		if(S_NAME=="lobby"){
		Prototype.NetworkLobby.LobbyManager.s_Singleton.disableUI();
		
		}else if(S_NAME=="main"){
			LoadingScreen._instance.disableUI();
		}
	}
	
	/// <summary>
	/// Marks this player as referred on the server. The reply is only logged.
	/// </summary>
	public void setSelfAsReferred(){
		var postData = new Dictionary<string,string>();
		postData.Add("PLAYER_ID",currentGameData.currentPlayer.pid);
		postData.Add("PASS","YOUR_SERVER_PASS");
		var content = new FormUrlEncodedContent(postData);
		var http = new HttpClient ();
		http.Post (new Uri(ServerURLS.MARK_REFERRAL), content, r => {
			if (r.IsSuccessStatusCode ) {
				if(r.Data=="FAIL"){
					Debug.Log("Could not mark referral ");
				}else if(r.Data=="SUCCESS"){
					Debug.Log("referral marked");
					
				}		
				
			}else{
				Debug.Log("Could not mark referral");
			}
		});
	}//end of method 

}//end of class 
