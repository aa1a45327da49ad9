/*
 * Fills the statistics screen from two sources: the static per-run counters on player_mover and
 * the lifetime totals saved in PlayerPrefs. UpdateStats reads the saved current mode to pick the
 * mode label and which best-streak and best-near-miss keys to show, then writes each counter into
 * its text field. Each streak-tier row with a zero count is blanked and its parent hidden, so only
 * tiers the player has reached appear. The component registers itself in Statistics at Awake and
 * fills the screen once at Start, and stats_invoker calls UpdateStats again before fading the
 * panel in.
 */
using UnityEngine;
using System.Collections;
using Onigiri.InAppPurchasingUtils;
using GoogleMobileAds.Api;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Advertisements;
using RoboRyanTron.Unite2017.Variables;
using UnityEngine.Analytics;

public class stat_manager : MonoBehaviour {

	public int state = 0;

	/// <summary>
	/// Indexes 0 to 2 hold lifetime games, streaks and near misses; 3 and 4 hold the current mode's
	/// best streak and best near miss.
	/// </summary>
	public TextMeshProUGUI[] Totals_recents;
	/// <summary>
	/// Eight slots give the lifetime count for each streak tier, short through omg, in the order of
	/// the PlayerPrefs keys read below.
	/// </summary>
	public TextMeshProUGUI[] streaks;
	/// <summary>
	/// Nine slots: index 0 is this run's near misses, and 1 to 8 are this run's streak tiers, short
	/// through omg.
	/// </summary>
	public TextMeshProUGUI[] current_stats;

	public TextMeshProUGUI currentModeText;

	/// <summary>
	/// Set in Awake; stats_invoker reaches UpdateStats through it.
	/// </summary>
	public static stat_manager Statistics;

	private void Awake()
	{
		// GetComponent here returns this same component.
		Statistics = GetComponent<stat_manager>();
	}

	void Start () 
	{ 
		UpdateStats();
	}
	
	IEnumerator wait(float k)
	{
		yield return new WaitForSeconds(1f);
	}

	public void UpdateStats () {

		// A mode string that matches no case leaves the label text as it was.
		switch(PlayerPrefs.GetString("current mode"))
		{
			case "classic":
			currentModeText.text = "Classic";
			break;
			case "time attack":
			currentModeText.text = "Time Attack";
			break;
			case "dash500":
			currentModeText.text = "Dash 500";
			break;
			case "streak":
			currentModeText.text = "Streak";
			break;
			case "hardcore":
			currentModeText.text = "Hardcore";
			break;
		}

		// Near misses are written even when zero; unlike the tier rows below, this row is never
		// hidden.
		current_stats[0].text = player_mover.c_nearmiss.ToString() + string.Empty;

		// Each tier row shows its count only above zero; otherwise its text is cleared and the
		// row's parent object is deactivated.
		if(player_mover.c_shortstreak > 0){
			current_stats[1].text = string.Empty + player_mover.c_shortstreak.ToString();
			current_stats[1].transform.parent.gameObject.SetActive(true);
		}
		else{
			current_stats[1].text = string.Empty;
			current_stats[1].transform.parent.gameObject.SetActive(false);
		}

		if(player_mover.c_streak > 0){
			current_stats[2].text = string.Empty + player_mover.c_streak.ToString();
			current_stats[2].transform.parent.gameObject.SetActive(true);
		}
		else{
			current_stats[2].text = string.Empty;
			current_stats[2].transform.parent.gameObject.SetActive(false);
		}

		if(player_mover.c_lstreak > 0){
			current_stats[3].text = string.Empty + player_mover.c_lstreak.ToString();
			current_stats[3].transform.parent.gameObject.SetActive(true);
		}
		else{
			current_stats[3].text = string.Empty;
			current_stats[3].transform.parent.gameObject.SetActive(false);
		}

		if(player_mover.c_superstreak > 0){
			current_stats[4].text = string.Empty + player_mover.c_superstreak.ToString();
			current_stats[4].transform.parent.gameObject.SetActive(true);
		}
		else{
			current_stats[4].text = string.Empty;
			current_stats[4].transform.parent.gameObject.SetActive(false);
		}

		if(player_mover.c_megastreak > 0){
			current_stats[5].text = string.Empty + player_mover.c_megastreak.ToString();
			current_stats[5].transform.parent.gameObject.SetActive(true);
		}
		else{
			current_stats[5].text = string.Empty;
			current_stats[5].transform.parent.gameObject.SetActive(false);
		}

		if(player_mover.c_ultrastreak > 0){
			current_stats[6].text = string.Empty + player_mover.c_ultrastreak.ToString();
			current_stats[6].transform.parent.gameObject.SetActive(true);
		}
		else{
			current_stats[6].text = string.Empty;
			current_stats[6].transform.parent.gameObject.SetActive(false);
		}

		if(player_mover.c_masterstreak > 0){
			current_stats[7].text = string.Empty + player_mover.c_masterstreak.ToString();
			current_stats[7].transform.parent.gameObject.SetActive(true);
		}
		else{
			current_stats[7].text = string.Empty;
			current_stats[7].transform.parent.gameObject.SetActive(false);
		}

		if(player_mover.c_omg > 0){
			current_stats[8].text = string.Empty + player_mover.c_omg.ToString();
			current_stats[8].transform.parent.gameObject.SetActive(true);
		}
		else{
			current_stats[8].text = string.Empty;
			current_stats[8].transform.parent.gameObject.SetActive(false);
		}

		// Appending a space turns each int into text; a missing key reads as 0.
		Totals_recents[0].text=PlayerPrefs.GetInt("gamesplayed")+" ";
		Totals_recents[1].text=PlayerPrefs.GetInt("streakcount")+" ";
		Totals_recents[2].text=PlayerPrefs.GetInt("nearmisscount")+" ";

		// Each mode keeps its own best keys, and classic uses the unsuffixed ones. With an
		// unmatched mode, slots 3 and 4 keep their previous text.
		if(PlayerPrefs.GetString("current mode") == "classic"){
			Totals_recents[3].text = PlayerPrefs.GetInt("higheststreak")+" ";
			Totals_recents[4].text = PlayerPrefs.GetInt("highestnearmiss")+" ";
		}
		else if(PlayerPrefs.GetString("current mode") == "time attack"){
			Totals_recents[3].text=PlayerPrefs.GetInt("higheststreak_TA")+" ";
			Totals_recents[4].text=PlayerPrefs.GetInt("highestnearmiss_TA")+" ";
		}
		else if(PlayerPrefs.GetString("current mode") == "dash500"){
			Totals_recents[3].text=PlayerPrefs.GetInt("higheststreak_D500")+" ";
			Totals_recents[4].text=PlayerPrefs.GetInt("highestnearmiss_D500")+" ";
		}
		else if(PlayerPrefs.GetString("current mode") == "streak"){
			// Streak mode has no best streak or near miss here, so a dash is shown in both slots.
			Totals_recents[3].text="-";
			Totals_recents[4].text="-";
		}
		else if(PlayerPrefs.GetString("current mode") == "hardcore"){
			Totals_recents[3].text=PlayerPrefs.GetInt("hardcore_higheststreak")+" ";
			Totals_recents[4].text=PlayerPrefs.GetInt("hardcore_highestnearmiss")+" ";
		}

		#region My Streak Stats Balancing

		// The per-run show-or-hide rule is applied here to the saved lifetime tier counts;
		// streaks[1] reads the key nstreakcount.
		if(PlayerPrefs.GetInt("shortstreakcount") > 0){
			streaks[0].text= string.Empty + PlayerPrefs.GetInt("shortstreakcount");
			streaks[0].transform.parent.gameObject.SetActive(true);
		}
		else{
			streaks[0].text= string.Empty;
			streaks[0].transform.parent.gameObject.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt("nstreakcount") > 0){
			streaks[1].text= string.Empty + PlayerPrefs.GetInt("nstreakcount");
			streaks[1].transform.parent.gameObject.SetActive(true);
		}
		else{
			streaks[1].text= string.Empty;
			streaks[1].transform.parent.gameObject.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt("longstreakcount") > 0){
			streaks[2].text=string.Empty + PlayerPrefs.GetInt("longstreakcount");
			streaks[2].transform.parent.gameObject.SetActive(true);
		}
		else{
			streaks[2].text=string.Empty;
			streaks[2].transform.parent.gameObject.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt("superstreakcount") > 0){
			streaks[3].text=string.Empty + PlayerPrefs.GetInt("superstreakcount");
			streaks[3].transform.parent.gameObject.SetActive(true);
		}
		else{
			streaks[3].text=string.Empty;
			streaks[3].transform.parent.gameObject.SetActive(false);
		}

		if(PlayerPrefs.GetInt("megastreakcount") > 0){
			streaks[4].text=string.Empty + PlayerPrefs.GetInt("megastreakcount");
			streaks[4].transform.parent.gameObject.SetActive(true);
		}
		else{
			streaks[4].text=string.Empty;
			streaks[4].transform.parent.gameObject.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt("ultrastreakcount") > 0){
			streaks[5].text=string.Empty + PlayerPrefs.GetInt("ultrastreakcount");
			streaks[5].transform.parent.gameObject.SetActive(true);
		}
		else{
			streaks[5].text=string.Empty;
			streaks[5].transform.parent.gameObject.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt("masterstreakcount") > 0){
			streaks[6].text=string.Empty + PlayerPrefs.GetInt("masterstreakcount");
			streaks[6].transform.parent.gameObject.SetActive(true);
		}
		else{
			streaks[6].text=string.Empty;
			streaks[6].transform.parent.gameObject.SetActive(false);
		}
		
		if(PlayerPrefs.GetInt("omgstreakcount") > 0){
			streaks[7].text=string.Empty + PlayerPrefs.GetInt("omgstreakcount");
			streaks[7].transform.parent.gameObject.SetActive(true);
		}
		else{
			streaks[7].text=string.Empty;
			streaks[7].transform.parent.gameObject.SetActive(false);
		}

		#endregion
		
	}




}
