/*
 * Runs the splash scene. Awake and Start seed default PlayerPrefs values, and OnEnable shows the
 * next rotating tip and sets the frame rate. Start then either quits when a dev trial has expired,
 * or chooses a splash panel, applies the saved theme and starts a coroutine that loads "main"
 * after about three seconds. setCurrentTheme copies the matching entry of themes into
 * currentThemeData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;

public partial class splash : MonoBehaviour
{

public static splash SplashManager;

void Awake()
{
SplashManager = GetComponent<splash>();
if(!PlayerPrefs.HasKey("current mode")){ PlayerPrefs.SetString("current mode","classic");}
}

public ThemeData[] themes;
public ThemeData currentThemeData;
public GameObject tip_txt;
public GameObject SplashScreen, SplashScreenRetain, mulMsg, tera, loadingParent;
void OnEnable()
{
PlayerPrefs.SetInt("quick_restart",0);

// set currtip
int currtip = 0;
tip_txt.GetComponent<Renderer>().sortingLayerName = "8";
// tipnumber advances each time the object is enabled and wraps at the array length, so with 3 tips
// the stored value goes 0, 1, 2, 0. If the stored value is already out of range, tip 0 is shown.
if(PlayerPrefs.GetInt("tipnumber") <  splashtips.Length)
{
	PlayerPrefs.SetInt("tipnumber",PlayerPrefs.GetInt("tipnumber")+1);
	if(PlayerPrefs.GetInt("tipnumber") >= splashtips.Length){PlayerPrefs.SetInt("tipnumber",0); }
	currtip = PlayerPrefs.GetInt("tipnumber");
	
}
tip_txt.GetComponent<TMPro.TextMeshPro>().text = splashtips[currtip];

Application.targetFrameRate = 60;
// vSyncCount must be 0 for targetFrameRate to take effect.
QualitySettings.vSyncCount = 0;

}


[Multiline]
public string[] splashtips;

[Header("App trial parameters")]
public bool isDevTrial;

[Header("expiry date")]
public System.DateTime expiryDate;
public int date;
public int month;
public int year;


[Header("Target FPS settings")]
public bool LOCK_FPS;
public int targetFps=60;

void Start()
{
	if(LOCK_FPS){Application.targetFrameRate = targetFps;}
// The DateTime constructor throws when these fields do not form a valid date, and that includes
// all-zero inspector values.
expiryDate = new System.DateTime(year, month, date);
if (isDevTrial && System.DateTime.Now >= expiryDate)
{
Debug.Log("trial period ended..");
NPBinding.UI.ShowToast("Application Quits . Testing period expired.",eToastMessageLength.LONG);
Application.Quit();
}
else
{
SplashScreen.SetActive(false);
SplashScreenRetain.SetActive(false);



if(!PlayerPrefs.HasKey("dash500_best")){PlayerPrefs.SetFloat("dash500_best",1000f);}
if(!PlayerPrefs.HasKey("current mode")){ PlayerPrefs.SetString("current mode","classic"); }


// Players with 30 or fewer games see SplashScreenRetain, and later players see SplashScreen
// together with mulMsg.
if(PlayerPrefs.GetInt("gamesplayed") <= 30){
SplashScreen.SetActive(false);
SplashScreenRetain.SetActive(true);
mulMsg.SetActive(false);
}
else
{
SplashScreen.SetActive(true);
SplashScreenRetain.SetActive(false);
mulMsg.SetActive(true);
}

PlayerPrefs.SetInt("previousscene",0);
setCurrentTheme();
Debug.Log("TS:Init:success");
LoadAppropriateLevel();
}


}

public void EnableCuesAD()
{
}

public void setCurrentTheme()
{
if(PlayerPrefs.HasKey("current_theme"))
{
string tempthemestring = PlayerPrefs.GetString("current_theme");

// Themes are matched by name. If none matches, currentThemeData keeps its previous values.
foreach(ThemeData t in themes)
{
if(t.name == tempthemestring)
{
currentThemeData.themeName= t.name;
currentThemeData.playerSprite = t.playerSprite;
currentThemeData.wallColor = t.wallColor;
currentThemeData.trailColor = t.trailColor;
currentThemeData.camboxColor = t.camboxColor;
break;
}
}

}
else
{
// fallback: the default theme
PlayerPrefs.SetString("current_theme","theblues");
// This recursion runs only once, because the key now exists and the second call takes the first
// branch.
setCurrentTheme();
}
}

public void LoadAppropriateLevel()
{	

StartCoroutine(delayedStart());
}

public void gotoCuesStore()
{
Application.OpenURL("http://store.example/PlayCues");
}

public void skipCuesAd()
{
loadingParent.SetActive(true);
PlayerPrefs.SetInt("seen cues ad",PlayerPrefs.GetInt("seen cues ad")+1);
SceneManager.LoadScene("main");
}

IEnumerator delayedStart()
{

yield return new WaitForSeconds(2.7f);
tera.GetComponent<Animation>().Play("fade in");
yield return new WaitForSeconds(0.3f);
SceneManager.LoadScene("main");

}
}
