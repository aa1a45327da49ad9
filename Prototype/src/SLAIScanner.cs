/*
 * Each frame, casts one 10-unit ray from this object to the right along world x against layer 9,
 * and sets ScannerHit from the result.
 */
using UnityEngine;

public class SLAIScanner : MonoBehaviour
{
    private RaycastHit2D hit;
    public bool ScannerHit;

    /// <summary>
    /// ScannerHit reflects only the latest cast.
    /// </summary>
    void processHit(RaycastHit2D hit, Color hcol)
    {

        if (hit.collider != null)
        {
            Debug.DrawLine(transform.position, new Vector3(hit.point.x, hit.point.y), hcol, 0.01f);
            ScannerHit = true;
            
        }
        else
        {
            ScannerHit = false;
        }
    }

    // Update is called once per frame
    void Update()
    {

        // The distance argument of 10 sets the ray length.
        hit = Physics2D.Raycast(transform.position, new Vector2(1, 0)*10, 10, 1 << 9);
        processHit(hit, Color.red);
        Debug.DrawRay(transform.position, new Vector3(1,0,0)*10, Color.cyan, 0.01f);

    }
}
