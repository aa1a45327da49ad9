/*
 * Carries an object's scale and rotation from server to clients as two SyncVars and applies them
 * to the transform in Start. The Network-prefixed properties set the values through SetSyncVar,
 * with dirty bit 1 for scale and 2 for rotation. OnSerialize and OnDeserialize then send either
 * both values for the initial state, or a packed dirty-bit mask followed by only the changed
 * values, in the same order on both sides.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class NetCorrector : NetworkBehaviour {

    [SyncVar]
    public Vector3 scale;
    [SyncVar]
    public Quaternion rotation;

	void Start () {
		transform.localScale = scale;
		transform.rotation = rotation;
	}

    #region Unity_Networking
    private void UNetVersion()
    {
    }

    public Vector3 Networkscale
    {
        get
        {
            return scale;
        }
        set
        {
            SetSyncVar(value, ref scale, 1u);
        }
    }

    public Quaternion Networkrotation
    {
        get
        {
            return rotation;
        }
        set
        {
            SetSyncVar(value, ref rotation, 2u);
        }
    }

    /// <summary>
    /// In a delta the mask is written once, before the first changed value, or alone if nothing
    /// changed; the return value tells whether any value followed it.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(scale);
            writer.Write(rotation);
            return true;
        }

        bool wrote = false;

        if ((base.syncVarDirtyBits & 1u) != 0u)
        {
            if (!wrote)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wrote = true;
            }
            writer.Write(scale);
        }
        if ((base.syncVarDirtyBits & 2u) != 0u)
        {
            if (!wrote)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wrote = true;
            }
            writer.Write(rotation);
        }
        if (!wrote)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return wrote;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            scale = reader.ReadVector3();
            rotation = reader.ReadQuaternion();
            return;
        }
        // Reads mirror the write order, scale before rotation, each only if its bit is set; a mask
        // of 2 reads rotation alone.
        uint dirtyBits = reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            scale = reader.ReadVector3();
        }
        if ((dirtyBits & 2) != 0)
        {
            rotation = reader.ReadQuaternion();
        }
    }
    #endregion
}
