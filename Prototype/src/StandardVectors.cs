using UnityEngine;

/// <summary>
/// Contains a table of commonly used vectors.
/// </summary>
public static class StandardVectors
{
    //Some useful vectors.
    public static Vector3 ZERO_VECTOR = new Vector3(0, 0, 0);
    /// <summary>
    /// These are plain static fields rather than constants, so assigning to one changes the value
    /// seen by every caller.
    /// </summary>
    public static Vector3 UNIT_Y_VECTOR = new Vector3(0, 1, 0);
    public static Vector3 UNIT_X_VECTOR = new Vector3(1, 0, 0);
    public static Vector3 HALF_X_VECTOR = new Vector3(.5f, 0, 0);
    public static Vector3 HALF_Y_VECTOR = new Vector3(0, .5f, 0);
    public static Vector3 MUL_CAM_DEFAULT_VECTOR = new Vector3(0, 0, -1);
}
