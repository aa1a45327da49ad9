/*
 * Button handler that tells the assigned theme_manager to expand and plays the button-click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RoboRyanTron.Unite2017.Events;
using TMPro;

public class theme_displayer : MonoBehaviour {

	public theme_manager themer;

	public void InflateThemes () {
		themer.expand();
		sfx_controller.sfx.play_buttonclick();
	}

}
