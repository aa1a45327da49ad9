using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Tera : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        InitiatePreCache();
    }

    public void InitiatePreCache()
    {
        StartCoroutine(PreCache());
    }

    /// <summary>
    /// Copies the bundled default share GIF into the data folder, where a share without a recorded
    /// GIF takes it, unless it is there already.
    /// </summary>
    IEnumerator PreCache()
    {
        yield return 0;
        string gif = Path.Combine(Application.persistentDataPath, "default_share_gif.gif");
        if (!File.Exists(gif))
            File.Copy(Path.Combine(Application.streamingAssetsPath, "default_share_gif.gif"), gif);
    }

}
