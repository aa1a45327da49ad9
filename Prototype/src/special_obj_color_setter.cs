using UnityEngine;

/// <summary>
/// Start is empty, so this component changes nothing at runtime.
/// </summary>
public class special_obj_color_setter : MonoBehaviour
{
// Use this for initialization
void Start(){}
}
