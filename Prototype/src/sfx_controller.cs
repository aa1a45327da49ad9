/*
 * Plays sound effects through a single shared AudioSource and keeps a mute toggle saved in
 * PlayerPrefs. The stored key "sfxon" is inverted: 1 means muted and 0 means sound on. Start
 * applies the saved state to the source and to the toggle sprite, and SetSfxStatus flips it. Each
 * play method swaps the source's clip before playing, so a new sound cuts off whatever is already
 * playing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class sfx_controller : MonoBehaviour
{
public AudioSource sfxsource;

public AudioClip death;
public AudioClip buttonclick;
public AudioClip board_raise;
public AudioClip dashModeWin;
public AudioClip sstreak,streak,lstreak,sustreak,mstreak,ustreak,mastreak,omg;
public static sfx_controller sfx;

void Awake()
{
sfx = GetComponent<sfx_controller>();
}

// Use this for initialization
void Start()
{

    // An absent key reads as 0, so on first launch the sound-on branch below runs.
    if(PlayerPrefs.GetInt("sfxon") == 1)
    {
    sfx_Diasplay.sprite = sfx_OFF;
    sfxsource.mute = true;
    }

    if(PlayerPrefs.GetInt("sfxon")==0)
    {
    sfx_Diasplay.sprite = sfx_ON;
    sfxsource.mute = false;
    }


}


public Sprite sfx_ON;
public Sprite sfx_OFF;
public Image sfx_Diasplay;

public void SetSfxStatus()
{
// Clears the EventSystem selection so the toggle button does not stay selected after the click.
EventSystem.current.SetSelectedGameObject(null);
if(PlayerPrefs.GetInt("sfxon")==1)
{
PlayerPrefs.SetInt("sfxon",0);sfxsource.mute = false;
sfx_Diasplay.sprite = sfx_ON;
}
else if(PlayerPrefs.GetInt("sfxon")==0)
{
PlayerPrefs.SetInt("sfxon",1);sfxsource.mute = true;
sfx_Diasplay.sprite = sfx_OFF;
}
}


//*all soundss start //
//* sound manager start..

private void load_clip(AudioClip clip)
{
sfxsource.clip = clip;
}

public void stop()
{
sfxsource.Stop();
}

public void play_death()
{
load_clip(death);
sfxsource.Play();
}

public void play_buttonclick()
{
load_clip(buttonclick);
sfxsource.Play();
}

public void playstreak()
{
	// Streak sounds are skipped while the stored mode is "streak", and each streak method repeats
	// this same guard.
	if(PlayerPrefs.GetString("current mode") =="streak"){return;}
load_clip(streak);
sfxsource.Play();
}

public void playshortstreak()
{
	if(PlayerPrefs.GetString("current mode") =="streak"){return;}
load_clip(sstreak);
sfxsource.Play();
}

public void playlongstreak()
{
	if(PlayerPrefs.GetString("current mode") =="streak"){return;}
load_clip(lstreak);
sfxsource.Play();
}

public void playsuperstreak()
{
	if(PlayerPrefs.GetString("current mode") =="streak"){return;}
load_clip(sustreak);
sfxsource.Play();
}

public void playmegastreak()
{
	if(PlayerPrefs.GetString("current mode") =="streak"){return;}
load_clip(mstreak);
sfxsource.Play();
}

public void playultrastreak()
{
	if(PlayerPrefs.GetString("current mode") =="streak"){return;}
load_clip(ustreak);
sfxsource.Play();
}

public void playmasterstreak()
{
	if(PlayerPrefs.GetString("current mode") =="streak"){return;}
load_clip(mastreak);
sfxsource.Play();
}

public void playomgstreak()
{
	if(PlayerPrefs.GetString("current mode") =="streak"){return;}
load_clip(omg);
sfxsource.Play();
}

public void playboardrise()
{
load_clip(board_raise);
sfxsource.Play();
}

public void playDashModeWin()
{
load_clip(dashModeWin);
sfxsource.Play();
}

}
