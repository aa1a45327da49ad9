/*
 * Registers this component as the native plugin's rate-my-app delegate on Awake, always allowing
 * the dialog and replacing its message just before it appears.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class RateMyAppAdvanced : MonoBehaviour, IRateMyAppDelegate
{

	void Awake ()
	{
		NPBinding.Utility.RateMyApp.Delegate  = this;
	}



	//--------------------------------------
	// DELEGATE METHODS
	//--------------------------------------

	public bool CanShowRateMyAppDialog ()
	{
		return true;
	}

	public void OnBeforeShowingRateMyAppDialog ()
	{
		NPSettings.Utility.RateMyApp.Message    = "My own localised message";
	}
}
