/*
 * Records gameplay as a GIF and shares either that GIF or a fallback file, with the choice driven
 * by the PlayerPrefs key "enable gif". stopRecordingAndProcess deletes any old output, saves the
 * recording and starts the worker. A coroutine then waits for the worker's done flag and calls
 * pickShareType. The share buttons set one of three request flags: when GIF recording is disabled
 * they share at once, otherwise the pending flag is used once processing finishes. While
 * isProcessing is set, Update shows the encoding percentage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;
using VoxelBusters.NativePlugins;



public partial class GifManager : MonoBehaviour
{
    public GameObject gifParent, NogifParent, camOff, canOn;
    public GameObject gifScreen, NoGifScreen, GIFBorder, NOGifBorder;
    public GameObject gifScreenText, progressText, processingMask, processingMaskText;
    public static GifManager _instance;

    /// <summary>
    /// Stops startWorker from launching a second worker and coroutine; OnPostProcessingFinished
    /// clears it.
    /// </summary>
    public bool isProcessing = false;
    /// <summary>
    /// Pending share requests. pickShareType checks them in the order Facebook, Twitter, native,
    /// and clears all three before sharing, so only the first set flag acts.
    /// </summary>
    public bool FBShare;
    public bool TwitterShare;
    public bool NativeShare;

    [Multiline]
    public string GifShareMessage;
    [Multiline]
    public string NoGifShareMessage;

    // Use this for initialization

    private void Awake()
    {
        _instance = GetComponent<GifManager>();
        initGifScreen();
        // The preview height is fixed at 256 and the width follows the camera aspect, e.g. an
        // aspect of 16/9 gives about 455.1 by 256.
        gifScreen.GetComponent<RectTransform>().sizeDelta = new Vector2(Camera.main.aspect * 256, 256);
        NoGifScreen.GetComponent<RectTransform>().sizeDelta = new Vector2(Camera.main.aspect * 256, 256);

        // The border is 6 units larger in each dimension than the preview, so the 16/9 example
        // gives about 461.1 by 262.
        GIFBorder.GetComponent<RectTransform>().sizeDelta = new Vector2(Camera.main.aspect * 256 + 6, 262);
        NOGifBorder.GetComponent<RectTransform>().sizeDelta = new Vector2(Camera.main.aspect * 256 + 6, 262);
        // Starts with no share pending.
        resetShareVariables();
    }

    // Update is called once per frame
    void Update()
    {

        // PlayerPrefs.GetInt returns 0 for a missing key, so an unset preference counts as
        // disabled here and everywhere else in the class.
        if(player_mover.gameover && PlayerPrefs.GetInt("enable gif") == 1)
        { 
            if (isProcessing)
            {

                
                    // Formatting with "F0" rounds to a whole number, e.g. 42.6 becomes "43"; any
                    // value under 0.5 becomes "0" and leaves the label blank instead of showing
                    // 0%.
                    string progress = AppAdvisory.VSGIF.Record._instance.m_Progress.ToString("F0");
                    if (progress == "0")
                    {
                        // processing screen activate
                        progressText.GetComponent<TextMeshProUGUI>().text = string.Empty;
                    }
                    else
                    {
                    //processing screen display percentage
                    progressText.GetComponent<TextMeshProUGUI>().text = string.Format("Generating GIF: {0}%", progress);
                }


            }
        }

    }

    /// <summary>
    /// Only the value 1 selects the recorded slgr.gif; every other value selects the fallback file.
    /// </summary>
    public string selectGifToShare()
    {
        if (PlayerPrefs.GetInt("enable gif") == 1)
            return Path.Combine(Application.persistentDataPath, "slgr.gif");
        else
            return  Path.Combine(Application.persistentDataPath, "default_share_gif.gif");
    }


    IEnumerator OnPostProcessingFinished()
    {
        // WaitUntil re-evaluates returnWorkerStatus every frame until the worker reports done.
        yield return new WaitUntil(returnWorkerStatus);
        Debug.Log("worker complete");
        progressText.GetComponent<TextMeshProUGUI>().text = "Completed";

        // Sends any share the player requested while recording was enabled and the GIF was still
        // being built.
        pickShareType();

        isProcessing = false;
    }

    public void initGIFScreenColor()
    {

        // The mask is sized larger than the border (+11 by 272 against +6 by 262), so it covers
        // the framed preview.
        processingMask.GetComponent<RectTransform>().sizeDelta = new Vector2(Camera.main.aspect * 256 +11, 272);
        processingMask.GetComponent<Image>().color = theme_manager.ThemeManager.currentThemeData.camboxColor;
        processingMaskText.GetComponent<TextMeshProUGUI>().text = "Streaming Gif";
    }

    public void revertGIFScreenColor()
    {
        processingMask.SetActive(false);
        processingMaskText.SetActive(false);
    }


    bool returnWorkerStatus()
    {
        return AppAdvisory.VSGIF.GIFElement._instance.workerIsDone;
    }

    public void startGIFRecord()
    {

        Debug.Log("starting gif record");
        AppAdvisory.VSGIF.Record.DORec();
    }

    public void stopRecordingAndProcess()
    {
        // A previous slgr.gif is removed from both persistentDataPath and dataPath before DOSave
        // writes the new recording.
        if (File.Exists(Application.persistentDataPath + "/slgr.gif"))
        {

            File.Delete(Application.persistentDataPath + "/slgr.gif");
            Debug.Log("removing old gif");
        }
        if (File.Exists(Application.dataPath + "/slgr.gif"))
        {

            File.Delete(Application.dataPath + "/slgr.gif");
            Debug.Log("removing old gif");
        }


        AppAdvisory.VSGIF.Record.DOSave();
        startWorker();
    }

    public void startWorker()
    {
        // A call that arrives while processing is already running is ignored.
        if (!isProcessing)
        {

            isProcessing = true;
            AppAdvisory.VSGIF.GIFElement._instance.startGIFWorker();
            StartCoroutine(OnPostProcessingFinished());
        }

    }

    public void initGifScreen()
    {
        if (PlayerPrefs.GetInt("enable gif") == 1)
        {
            gifParent.SetActive(true);
            NogifParent.SetActive(false);
            camOff.SetActive(true);
            canOn.SetActive(false);
            
        }
        else
        {
            gifParent.SetActive(false);
            NogifParent.SetActive(true);
            camOff.SetActive(false);
            canOn.SetActive(true);            
        }
    }

    public void ToggleGif()
    {
        
        // Only 0 counts as disabled here, so any other stored value is treated as enabled and gets
        // switched to 0.
        if (PlayerPrefs.GetInt("enable gif") == 0)
        {
            PlayerPrefs.SetInt("enable gif", 1);
            camOff.SetActive(true);
            canOn.SetActive(false);
            gifScreenText.GetComponent<TextMeshProUGUI>().text = "GIF Recording\nEnabled";
            progressText.GetComponent<TextMeshProUGUI>().text = string.Empty;

        }
        else
        {
            PlayerPrefs.SetInt("enable gif", 0);

            camOff.SetActive(false);
            canOn.SetActive(true);
            gifParent.SetActive(false);
            NogifParent.SetActive(true);
            gifScreenText.GetComponent<TextMeshProUGUI>().text = "GIF Recording\nDisabled";
            progressText.GetComponent<TextMeshProUGUI>().text = string.Empty;

        }

    
}

    public void shareOnFacebook()
    {
        FBShare = true;
        

        // With recording enabled the share is left pending until OnPostProcessingFinished calls
        // pickShareType.
        if (PlayerPrefs.GetInt("enable gif") == 0)
        {
            
            pickShareType();
        }


    }

    public void shareOnTwitter()
    {
        TwitterShare = true;


        if (PlayerPrefs.GetInt("enable gif") == 0)
        {

            pickShareType();
        }

    }

    public void shareOnNative()
    {
        NativeShare = true;


        if (PlayerPrefs.GetInt("enable gif") == 0)
        {

            pickShareType();
        }

    }

    public void pickShareType()
    {
        // The path is decided from the current preference at call time, so toggling GIF recording
        // before processing finishes changes which file gets shared.
        var path = selectGifToShare();
        if (FBShare == true)
        {
            resetShareVariables();
            Debug.Log("started FB share");
            if (System.IO.File.Exists(path))
                ShareManager.initGifShare(selectGifToShare(), selectShareMessage());
            else
                Debug.Log("file doesnt exists");

        }
        else if (TwitterShare == true)
        {
            resetShareVariables();
            Debug.Log("started Twitter Share");

            if (System.IO.File.Exists(path))
                ShareManager.initGifShare(selectGifToShare(), selectShareMessage());
            else
                Debug.Log("file doesnt exists");

        }
        else if (NativeShare == true)
        {
            resetShareVariables();
            ShareManager.initGifShare(selectGifToShare(), selectShareMessage());
            Debug.Log("started native share");
        }
    }

    /// <summary>
    /// Logs the share result; nothing else happens with it.
    /// </summary>
    void FinishedSharing(eShareResult _result)
    {
        Debug.Log("share res : " + _result.ToString());

    }

    public string selectShareMessage()
    {
        
        if(PlayerPrefs.GetInt("enable gif") == 0)
        {
            return NoGifShareMessage;
        }
        else
        {
            return GifShareMessage;
        }
        
    }

    /// <summary>
    /// Clears all pending share requests, so a finished share does not fire again the next time
    /// pickShareType runs.
    /// </summary>
    public void resetShareVariables()
    {
        FBShare = false;
        TwitterShare = false;
        NativeShare = false;
    }


}
