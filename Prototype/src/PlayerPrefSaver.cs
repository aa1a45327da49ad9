/*
 * Backs up a registered set of PlayerPrefs keys to a remote server and restores them. PPHead lists
 * the keys and their types. The upload coroutine reads each current value into a fresh PPList,
 * serializes it with JsonUtility and posts it with the stored playerId. Restoring runs
 * initApplyBackup, then collectBackup, then applyBackup once the player confirms. It writes back
 * only entries whose name and type are registered, then quits the app. One instance survives scene
 * loads and is reached through the static _instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using VoxelBusters.NativePlugins;

public class PlayerPrefSaver : MonoBehaviour
{
    
    /// <summary>
    /// Registry of keys eligible for backup and restore; only each entry's pName and type are read
    /// here, never its value.
    /// </summary>
    public PPList PPHead;
    public static PlayerPrefSaver _instance;
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        _instance = GetComponent<PlayerPrefSaver>();
    }
    /// <summary>
    /// Contains compares PPEntity by reference, so a different object with the same pName and type
    /// is still added.
    /// </summary>
    public void addPref(PPEntity k)
    {
        if(!PPHead.PPCol.Contains(k))
        {
            PPHead.PPCol.Add(k);
        }
    }

    public void initBackup()
    {
        // Returns silently when there is no stored playerId or the player is not logged in, so no
        // upload starts.
        if(PlayerPrefs.GetString("playerId")==string.Empty || !PlayerPrefs.HasKey("playerId") || !GameServicesManager._instance.isPlayerLoggedIn())
        {
            return;
        }
        StartCoroutine(saveAndUploadCurrentState());
    }

    public void initApplyBackup(bool fromGS)
    {
        Debug.Log("three");
        // Restoring needs only a playerId, with no login check; without one, the login alert is
        // shown instead.
        if (PlayerPrefs.GetString("playerId") == string.Empty ||  !PlayerPrefs.HasKey("playerId"))
        {
            Debug.Log("four");
            GameServicesManager._instance.showLoginAlertForBackUp();
            return;
        }
        Debug.Log("five");
        StartCoroutine(collectBackup(fromGS));
        Debug.Log("six");
    }
    public IEnumerator saveAndUploadCurrentState()
    {
        PPList currentList = ScriptableObject.CreateInstance<PPList>();
        foreach (PPEntity k in PPHead.PPCol)
        {
    
            PPEntity temp = new PPEntity();
            // Type codes are 0 for int, 1 for float and 2 for string; an entry with any other code
            // is left out of the snapshot.
            switch(k.type)
            {
                case 0:
                    temp.pName = k.pName;
                    temp.type = k.type;
                    temp.value = PlayerPrefs.GetInt(k.pName).ToString();
                    currentList.PPCol.Add(temp);
                    break;
                case 1:
                    temp.pName = k.pName;
                    temp.type = k.type;
                    // Invariant culture keeps the decimal point, so 2.5 is sent as "2.5" even
                    // where the locale writes "2,5"; applyBackup parses with the same culture.
                    temp.value = PlayerPrefs.GetFloat(k.pName).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    currentList.PPCol.Add(temp);
                    break;
                case 2:
                    temp.pName = k.pName;
                    temp.type = k.type;
                    temp.value =PlayerPrefs.GetString(k.pName);
                    currentList.PPCol.Add(temp);
                    break;
                

            }
        }
        // The UTC time is formatted with the current culture and is later shown only as text in
        // the restore dialog.
        currentList.uploadTime = System.DateTime.UtcNow.ToString();
        string blob = JsonUtility.ToJson(currentList);
        WWWForm form = new WWWForm();
        form.AddField("PLAYER_ID", PlayerPrefs.GetString("playerId"));
        form.AddField("GAMEDATA", blob);
        form.AddField("PASS", "YOUR_BACKUP_PASSWORD");
        WWW req= new WWW("http://backup.example/sineline/backupPlayerData.php", form);
        yield return req;
        // Any reply other than exactly "success" counts as failure, which is only logged.
        if(req.text=="success")
        {
            Debug.Log(GameServicesManager._instance.isPlayerLoggedIn());
            Debug.Log("BackUp success at : " + System.DateTime.Now);
        }else
        {
            Debug.Log("BackUp failed : " + req.text);
        }

    }
public IEnumerator collectBackup(bool fromGS)
{
     if(!fromGS)
     {
          LoadingScreen._instance.showLoadingScreenWithMessage("Fetching backup.");
     }
        
        WWWForm form = new WWWForm();
        form.AddField("PLAYER_ID", PlayerPrefs.GetString("playerId"));
        form.AddField("PASS", "YOUR_BACKUP_PASSWORD");
        WWW req = new WWW("http://backup.example/sineline/get_player_data.php", form);
        yield return req;
        Debug.Log(req.text);
        // A reply of "NON" means no backup exists; that reply or a transport error ends the
        // coroutine here after closing the loading screen.
        if (req.text != "NON" && string.IsNullOrEmpty(req.error))
        {
            Debug.Log("FETCH SUCCESS FROM CLOUD : ");
        }
        else
        {
            LoadingScreen._instance.disableUI();
            if(!fromGS)
            {
                NPBinding.UI.ShowAlertDialogWithSingleButton("Info", req.text == "NON" ? "No backup found" : "Could not fetch backup", "Cancel", (string k) => { return; });
            }
            
            yield break;
        }

        PPList backup = ScriptableObject.CreateInstance<PPList>();
        // Fields missing from the JSON keep the new instance's defaults, so PPCol stays an empty
        // list.
        JsonUtility.FromJsonOverwrite(req.text, backup);
        Debug.Log(backup.uploadTime);
        // Outside the scene named "main", nothing is applied and the askForBackup flag is set to 1
        // instead.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "main")
        {

            NPBinding.UI.ShowAlertDialogWithMultipleButtons("Info!", string.Format("Last backup was found on {0}.Do you want to apply it?",backup.uploadTime), new string[] { "Apply", "cancel" }, (string button) =>
             {
              if (button == "Apply")
              {
                   // Started from the dialog callback, so applying happens only after the player
                   // picks Apply.
                   StartCoroutine(applyBackup(backup,fromGS));
              }else
              {
                   LoadingScreen._instance.disableUI();
              }
              });
        }
        else
        {
            PlayerPrefs.SetInt("askForBackup", 1);
            yield break;
        }
    }

    public IEnumerator applyBackup(PPList blob, bool fromGS)
    {
        if (!fromGS)
        {
            LoadingScreen._instance.showLoadingScreenWithMessage("Applying Backup.");
        }
        
        foreach (PPEntity k in blob.PPCol)
        {
            // Entries whose name and type are not both registered in PPHead are skipped, so a
            // backup writes only registry keys.
            if (!isRegisteredPref(k))
            {
                continue;
            }
            switch (k.type)
            {
                case 0:
                    // int.Parse throws on a malformed value, which stops the coroutine with
                    // earlier keys already written and no quit.
                    PlayerPrefs.SetInt(k.pName, int.Parse( k.value));
                    break;
                case 1:
                    PlayerPrefs.SetFloat(k.pName, float.Parse(k.value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case 2:
                    PlayerPrefs.SetString(k.pName, k.value);
                    break;
            }
        }
        if (!fromGS)
        {
            LoadingScreen._instance.showLoadingScreenWithMessage("Backup successful.The game will\nnow quit, please launch the app after.");
        }else
        {
            NPBinding.UI.ShowToast("Backup successful.The game will now quit in 5secs, please launch the app after.", eToastMessageLength.LONG);
        }
           
        // The five-second wait leaves the message visible before the app quits.
        yield return new WaitForSeconds(5f);
        Application.Quit();
    }

    /// <summary>
    /// Linear scan of PPHead; a null or unnamed entry never matches.
    /// </summary>
    private bool isRegisteredPref(PPEntity k)
    {
        if (k == null || string.IsNullOrEmpty(k.pName))
        {
            return false;
        }
        foreach (PPEntity p in PPHead.PPCol)
        {
            if (p != null && p.pName == k.pName && p.type == k.type)
            {
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// One preference, holding its key, its value as text and a type code matching the switch cases
/// above.
/// </summary>
[System.Serializable]
public class PPEntity
{
    [SerializeField]
    public string pName;
    [SerializeField]
    public string value;
    [SerializeField]
    public int type;
}
/// <summary>
/// A ScriptableObject so it can be the PPHead asset and also be created at runtime with
/// CreateInstance; JsonUtility serializes both fields.
/// </summary>
[System.Serializable]
[CreateAssetMenu]
public class PPList : ScriptableObject
{
    [SerializeField]
    public string uploadTime;
    [SerializeField]
    public List<PPEntity> PPCol = new List<PPEntity>();
}
