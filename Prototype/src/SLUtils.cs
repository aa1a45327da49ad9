/*
 * Static helpers for web calls, native dialogs, time conversion and a level curve. getTerm gives
 * the points needed for level n, which equal 5n² + 95n. getEffectiveRank inverts that with the
 * quadratic formula, and the fill, status and sound-tween helpers each rank points through it and
 * compare against neighbouring terms.
 */
using System;
using CI.HttpClient;
using System.Collections;
using System.Collections.Generic;
using Prototype.NetworkLobby;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class SLUtils
{
	public static string CURRENT_ONLINE_MULTIPLAYER_VERSION_NUMBER = "m1";
	/// <summary>
	/// This is built once when the class is first used, so the player id read from PlayerPrefs at
	/// that moment is the one kept here and in the form below.
	/// </summary>
	public static Dictionary<string,string> mulRequestBase = new Dictionary<string,string>{{"PLAYER_ID",PlayerPrefs.GetString("playerId")},{"PASS","YOUR_PASS_HERE"}};
	public static FormUrlEncodedContent mulBaseRequestForm = new FormUrlEncodedContent (mulRequestBase);
	private static VoxelBusters.NativePlugins.UI.AlertDialogCompletion avf;

	public static void showMessageBox(string message)
	{
		NPBinding.UI.ShowAlertDialogWithSingleButton("Info",message,"OK",delegate(string obj) {});
	}

	/// <summary>
	/// Run this as a coroutine; the callback gets true only when the response body is exactly "0".
	/// </summary>
	public static IEnumerator checkInternetConnection(Action<bool> action)
	{
		WWW www = new WWW("http://games.example/cues/check_internet.php");
		yield return www;
		if (www.text == "0") {
			action(true);
		} else {
			action(false);
		}
	}

	public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
	{
		System.DateTime dtDateTime = new DateTime(1970,1,1,0,0,0,0,System.DateTimeKind.Utc);
		// Seconds are added to the UTC epoch before converting to the device's local time.
		dtDateTime = dtDateTime.AddSeconds( unixTimeStamp ).ToLocalTime();
		return dtDateTime;
	}

	public static void UpdatePlayAdTriggeredTime()
	{
		WWWForm form = new WWWForm();
		form.AddField ("PASS", "YOUR_PASS_HERE");
		form.AddField("PLAYER_ID" , PlayerPrefs.GetString("playerId"));
		WWW www = new WWW("https://games.example/sineline/update_adts.php", form);
	}

	public static string ConvertByteToString(this byte[]source) {
		return source != null
			? System.Text.Encoding.UTF8.GetString (source)
			: null;
	}

	public static int getEffectiveRank(float S)
	{
        float a = 5;
		float b = 95;
		float c = -S;
		// This takes the positive root of 5r² + 95r - S = 0 and floors it; e.g. S = 300 gives
		// about 2.76, so rank 2.
		var e = Mathf.Sqrt (Mathf.Pow (b, 2) - (4 * a * c));
		var rank1 = (-b + e) / (2 * a);
		var rank2 = (-b - e) / (2 * a);
		var rank = Mathf.Floor (rank1 >= 0 ? rank1 : rank2);
		return (int)rank;
	}

	public static float getFillPercentage(float pts)
	{
		int rank = getEffectiveRank (pts);
		float cs = getTerm (rank);
		float ns = getTerm (rank + 1);
		// For 300 points this is (300 - 210) / (330 - 210) = 0.75 of the way to the next level.
		float res = (pts - cs) / (ns - cs);
		return res;
	}

	public static string getLevelStatus(float prev, float current)
	{
		String status = String.Empty;
		int prevRank = getEffectiveRank (prev);
		int curRank = getEffectiveRank (current);
		if (curRank > prevRank) {
			status = "LEVEL_UP";
		} else if (prevRank > curRank) {
			status = "LEVEL_DOWN";
		} else {
			status = "SAME";
		}
		return status;
	}

	public static float calculateDenominatorForSoundTween(float pts)
	{
		int rank = getEffectiveRank (pts);
		float cs = getTerm (rank);
		float ps = getTerm (rank - 1);
		return (cs - ps);
	}

	public static float getTerm(int n)
	{
		return n / 2f * (2 * 100 + (n - 1) * 10);
	}
}
