/*
 * Runs the multiplayer race-length screen. Slider positions 1 to 5 each map to a name, an average
 * play time text and the spawnCount on the player prefab's NetworkSpawnner (50, 100, 200, 500 or
 * 1000 obstacles). The choice is saved in PlayerPrefs under one key as a lowercase name, which
 * Start reads back to restore the slider, and every slider change calls notifyServer. The back
 * button is rebound to fade the options out.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Prototype.NetworkLobby;
using UnityEngine.Advertisements;

namespace Prototype.NetworkLobby
{
public partial class RaceOptions : MonoBehaviour {

	public GameObject backButton, raceLengthSlider, raceLengthName, raceLengthDescription;
	public GameObject raceOptionsHead, playerPrefab;

	// Use this for initialization
	void Start () {
        backButton.GetComponent<Button>().onClick.RemoveAllListeners();
        backButton.GetComponent<Button>().onClick.AddListener(()=> { fadeOutRaceOptions(); });
        raceLengthSlider.GetComponent<Slider>().onValueChanged.AddListener((a) => { OnSliderMoved(); });

        // On first run "half mile" is stored and the slider set to 2; setting the value can itself
        // fire onValueChanged, so OnSliderMoved may run twice.
        if (!PlayerPrefs.HasKey("multiplayer race length"))
        {
            PlayerPrefs.SetString("multiplayer race length", "half mile");
            raceLengthSlider.GetComponent<Slider>().value = 2;
            OnSliderMoved();
        }
        else
        {
            string raceLength = PlayerPrefs.GetString("multiplayer race length");
            // The stored names must match the strings OnSliderMoved saves, spelling included; an
            // unknown name leaves the slider where it is and runs no update.
            switch(raceLength)
            {
                case "quater mile":
                    raceLengthSlider.GetComponent<Slider>().value = 1;
                    OnSliderMoved();
                    break;

                case "half mile":
                    raceLengthSlider.GetComponent<Slider>().value = 2;
                    OnSliderMoved();
                    break;

                case "sprint":
                    raceLengthSlider.GetComponent<Slider>().value = 3;
                    OnSliderMoved();
                    break;

                case "marathon":
                    raceLengthSlider.GetComponent<Slider>().value = 4;
                    OnSliderMoved();
                    break;

                case "tour de sineline":
                    raceLengthSlider.GetComponent<Slider>().value = 5;
                    OnSliderMoved();
                    break;
            }
        }
	}
	
	public void OnSliderMoved()
    {
        // The slider value is truncated to int. A value outside 1 to 5 changes nothing but still
        // notifies the server; a value of 3 sets spawnCount to 200 and saves "sprint".
        switch ((int)raceLengthSlider.GetComponent<Slider>().value)
        {
            case 1:
                raceLengthName.GetComponent<TextMeshProUGUI>().text = "QUATER MILE";
                raceLengthDescription.GetComponent<TextMeshProUGUI>().text = ($"Avg play time : { 30}secs"); // time in secs.
                // spawnCount is the number of steps that NetworkSpawnner's layout loop runs on the
                // object holding this component.
                playerPrefab.GetComponent<NetworkSpawnner>().spawnCount = 50;
                PlayerPrefs.SetString("multiplayer race length", "quater mile");
                break;

            case 2:
                raceLengthName.GetComponent<TextMeshProUGUI>().text = "HALF MILE";
                raceLengthDescription.GetComponent<TextMeshProUGUI>().text = ($"Avg play time : { 75}secs"); // time in secs.
                playerPrefab.GetComponent<NetworkSpawnner>().spawnCount = 100;
                PlayerPrefs.SetString("multiplayer race length", "half mile");
                break;

            case 3:
                raceLengthName.GetComponent<TextMeshProUGUI>().text = "SPRINT";
                raceLengthDescription.GetComponent<TextMeshProUGUI>().text = ($"Avg play time : { 2.5f}mins");
                playerPrefab.GetComponent<NetworkSpawnner>().spawnCount = 200;
                PlayerPrefs.SetString("multiplayer race length", "sprint");
                break;

            case 4:
                raceLengthName.GetComponent<TextMeshProUGUI>().text = "MARATHON";
                raceLengthDescription.GetComponent<TextMeshProUGUI>().text = ($"Avg play time : { 6}mins");
                playerPrefab.GetComponent<NetworkSpawnner>().spawnCount = 500;
                PlayerPrefs.SetString("multiplayer race length", "marathon");
                break;

            case 5:
                raceLengthName.GetComponent<TextMeshProUGUI>().text = "TOUR DE SINE LINE";
                raceLengthDescription.GetComponent<TextMeshProUGUI>().text = ($"Avg play time : { 15}mins");
                playerPrefab.GetComponent<NetworkSpawnner>().spawnCount = 1000;
                PlayerPrefs.SetString("multiplayer race length", "tour de sineline");
                break;
        }
        LobbyManager.s_Singleton.lutils.notifyServer();
    }

    public void fadeInRaceOptions()
    {
        raceOptionsHead.SetActive(true);
        raceOptionsHead.GetComponent<Animation>().Play("fade in");
    }

    public void fadeOutRaceOptions()
    {
        // Only plays the fade-out; raceOptionsHead stays active, while fadeInRaceOptions activates
        // it.
        raceOptionsHead.GetComponent<Animation>().Play("fade out");
    }
}
}
