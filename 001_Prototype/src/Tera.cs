using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tera : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void InitiatePreCache()
    {
        
    }

    IEnumerator PreCache()
    {
        yield return 0;
    }

}
