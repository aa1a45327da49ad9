/*
 * Each frame, casts a fan of rays from this object and two horizontal rays from the player, all
 * against physics layer 9, and turns the results into public flags. Update steps the fan by
 * 360/totalCasters degrees per ray, and processHit records each ray in castIndicators; these flags
 * are combined into isAboutToHit at the end of the frame. The side rays set leftHit and rightHit
 * through processSideHits. Those flags, together with zone flags (from the player's x against ±1)
 * and a direction flag (from the previous position), give sideMasterOverride. Awake must fill
 * castIndicators before Update indexes it, and Update does nothing while player is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class SLAI : MonoBehaviour
{
    public Vector3 hitBoundsMin;
    private Vector3 oldPosition;
    private RaycastHit2D hit;
    private RaycastHit2D sideHit;
    private RaycastHit2D specialFrontHit;
    public float shootLength = 0.2f;
    public float sideShootLength = 0.2f;
    public bool isFrontHitting;
    public bool isAboutToHit;
    public Vector2 currentHitPoint=new Vector2(0,0);

    //Screen Splitter/Side detector
    public bool goingRight;
    public bool rightZone;
    public bool leftZone;
    public bool leftHit;
    public bool rightHit;
    public Transform sub;
    public Transform player;
    public bool sideMasterOverride;
    /// <summary>
    /// Static reference assigned in Awake from this object's own SLAI component.
    /// </summary>
    public static SLAI _instance;

    /// <summary>
    /// Keys 0 to totalCasters-1 are added in Awake; a value is true when that caster's ray hit on
    /// its latest cast.
    /// </summary>
    public Dictionary<int, bool> castIndicators = new Dictionary<int, bool>();
    public string currentScene = string.Empty;
    /// <summary>
    /// With 12 casters the fan steps 30 degrees, giving rays at 0, 30, ..., 330.
    /// </summary>
    public int totalCasters = 12;
    /// <summary>
    /// Kept across frames; twelve 30-degree steps add up to 360, so the fan starts at the same
    /// angle each frame.
    /// </summary>
    public float angle = 0f;

    public Animator ghostAnimator;
    public PolygonCollider2D playerColliderOnlineMode;

    void Awake()
    {
        _instance = GetComponent<SLAI>();
        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        

        // Update writes and reads these keys by index, so they must exist first; Dictionary.Add
        // throws on a duplicate key.
        for (int i = 0; i < totalCasters; i++)
        {
            castIndicators.Add(i, false);
        }
 
    }

    private void Start() {

        if (currentScene == "main")
        {
            // Only the "main" scene assigns player here; otherwise it keeps its inspector value,
            // and Update returns early while it is null.
            player = player_mover.PlayerMover.player.transform;
        }
        else if (currentScene == "mul_main") {
            
        }
    }
    /// <summary>
    /// On a hit, also overwrites currentHitPoint and hitBoundsMin, so after the loop they hold the
    /// last caster that hit; a NaN hit point leaves the flag unchanged.
    /// </summary>
    void processHit(RaycastHit2D hit, Color hcol,int castNumber)
    {

        if (hit.collider != null)
        {

            if (!float.IsNaN(hit.point.x) && !float.IsNaN(hit.point.y))
            {
                Debug.DrawLine(transform.position, new Vector3(hit.point.x, hit.point.y), hcol, 0.01f);
                Debug.DrawRay(player.position, new Vector2(0, 1) * 50f, Color.red, 0.01f);
                currentHitPoint = hit.point;
                castIndicators[castNumber] = true;
                hitBoundsMin = hit.collider.bounds.min;
                

            }
        }
        else
        {
            castIndicators[castNumber] = false;
        }
    }

    /// <summary>
    /// Any type other than "LEFT" updates rightHit.
    /// </summary>
    void processSideHits(RaycastHit2D hit,Color hcol,string type) {
        
        if (hit.collider != null)
        {

            if (!float.IsNaN(hit.point.x) && !float.IsNaN(hit.point.y))
            {
                Debug.DrawRay(transform.position, new Vector3(hit.point.x, hit.point.y), hcol, 0.01f);
                if (type == "LEFT")
                {
                    leftHit = true;
                }
                else {
                    rightHit = true;
                }
            }
        }
        else {
            if (type == "LEFT")
            {
                leftHit = false;
            }
            else {
                rightHit = false;
            }
        }
    
    }

    /// <summary>
    /// Sets isFrontHitting and writes to the same currentHitPoint and hitBoundsMin fields as
    /// processHit.
    /// </summary>
    void processFrontHit(RaycastHit2D hit, Color hcol) {
        
        if (hit.collider != null)
        {

            if (!float.IsNaN(hit.point.x) && !float.IsNaN(hit.point.y))
            {
                Debug.DrawLine(transform.position, new Vector3(hit.point.x, hit.point.y), hcol, 0.01f);
                currentHitPoint = hit.point;
                isFrontHitting = true;
                hitBoundsMin = hit.collider.bounds.min;
            }
        }
        else
        {
            isFrontHitting = false;
        }

    
    }
    // Update is called once per frame
    void Update()
    {
        if (player == null) {
            return;
        }
        for (int i = 0; i < totalCasters; i++) {
            // Unit vector for the current angle, e.g. 90 degrees gives (0, 1, 0).
            Vector3 dir = new Vector3(Mathf.Cos(angle*Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
            // 1 << 9 limits the cast to layer 9.
            hit = Physics2D.Raycast(transform.position, dir, shootLength, 1 << 9);
            Debug.DrawRay(transform.position, dir*shootLength, Color.green, 0.01f);
            processHit(hit, Color.red,i);
            // 360/totalCasters is integer division, so 12 gives 30; e.g. 330 + 30 = 360 wraps to
            // 0.
            angle = (angle + 360/totalCasters) % 360;
        }
        
        Debug.DrawRay(player.position, new Vector2(-1,0) * sideShootLength, Color.cyan, 0.01f);
        // The left ray reuses the hit field, which the fan loop has finished with.
        hit = Physics2D.Raycast(player.position, new Vector2(-1, 0), sideShootLength, 1 << 9);
        processSideHits(hit, Color.magenta,"LEFT");

        Debug.DrawRay(player.position, new Vector2(1, 0) * sideShootLength, Color.yellow, 0.01f);
        sideHit = Physics2D.Raycast(player.position, new Vector2(1, 0), sideShootLength, 1 << 9);
        processSideHits(sideHit, Color.magenta, "RIGHT");

        // The zone and direction flags read here are still from the previous frame, because they
        // are updated below.
        if (leftZone || rightZone)
        {
            sideMasterOverride = rightHit || leftHit;
        }
        else if(goingRight) sideMasterOverride = rightHit;
        else sideMasterOverride = leftHit;

        //Zone Check
        if (player.position.x > 1f)
        {
            // The player counts as being in the right zone when its x is above 1.
            rightZone = true;
        }
        else if (player.position.x < -1f)
        {
            leftZone = true;
        }
        else {
            leftZone = false;
            rightZone = false;
        }

        //Going Right?
        if (oldPosition.x - player.position.x < 0)
        {
            // True when x has increased since the last frame; no change in x counts as not going
            // right.
            goingRight = true;
        }
        else {
            goingRight = false;
        }
        // Saved so that the next frame can compare against it.
        oldPosition = player.position;

        bool anyCasterHit = false;
        // Relies on keys 0 to Count-1 all being present; true if any caster hit this frame.
        for (int i = 0; i < castIndicators.Count; i++) {
            anyCasterHit = anyCasterHit || castIndicators[i];
        }
        isAboutToHit = anyCasterHit;


    }
}
