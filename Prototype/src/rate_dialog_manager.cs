/*
 * Runs a rate-us panel that starts hidden and fades in and out through its CanvasGroup. The
 * panel's image follows the saved theme.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;


public class rate_dialog_manager : MonoBehaviour {

	public static rate_dialog_manager RateUsManager;

	public Image RateUs;
	public Sprite blues_ru ;
	public Sprite honey_ru ;
	public Sprite popoye_ru ;
	public Sprite daisy_ru ;
	public Sprite space_ru ;


	void Awake() {

		// Exposes this instance through a static field for other scripts.
		RateUsManager = GetComponent<rate_dialog_manager>();
		GetComponent<CanvasGroup >().alpha = 0;
		GetComponent<CanvasGroup> ().interactable = false;
		GetComponent<CanvasGroup> ().blocksRaycasts = false;

	}
	public void setRateUsImage() {
		
		// If the stored theme matches none of these names, the sprite is left unchanged.
		if (PlayerPrefs.GetString ("current_theme") == "theblues") {
			RateUs.sprite = blues_ru;
		}
		if (PlayerPrefs.GetString ("current_theme") == "honeycomb") {
			RateUs.sprite = honey_ru;
		}
		if (PlayerPrefs.GetString ("current_theme") == "daisy") {
			RateUs.sprite = daisy_ru;
		}
		if (PlayerPrefs.GetString ("current_theme") == "popoye") {
			RateUs.sprite = popoye_ru;
		}
		if (PlayerPrefs.GetString ("current_theme") == "space") {
			RateUs.sprite = space_ru;
		}
	}
	public void show_RateUs() {
		
		// A missing "rated" key reads as 0, so the panel shows until something stores a non-zero
		// value.
		if (PlayerPrefs.GetInt ("rated") == 0) {
			StartCoroutine (FadeinPanel ());
		}
	}

	IEnumerator FadeinPanel()
	{
		
		// Clicks are blocked at once, but buttons become interactable only after ten 0.1 alpha
		// steps, about 0.25 seconds.
		this.GetComponent<CanvasGroup>().blocksRaycasts = true;
        for (int i = 0;i<10;i++)
        {
            this.GetComponent<CanvasGroup>().alpha += 0.1f;

            yield return CoroutineUtil.WaitForRealSeconds(0.025f);
        }

		this.GetComponent<CanvasGroup> ().interactable = true;


	}

	public void OnCancel()
	{
		StartCoroutine (FadeoutPanel ());
	}

	IEnumerator FadeoutPanel()
	{
		// The fade-out does the reverse: input stops first, and raycasts are released only after
		// the fade.
		this.GetComponent<CanvasGroup>().interactable = false;
		for (int i = 0;i<10;i++)
		{
			this.GetComponent<CanvasGroup>().alpha -= 0.1f;

			yield return CoroutineUtil.WaitForRealSeconds(0.025f);
		}
		this.GetComponent<CanvasGroup>().blocksRaycasts = false;
	}
	 
}
