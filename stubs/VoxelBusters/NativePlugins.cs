// Stand-in for the VoxelBusters native plugins (NPBinding): toasts print.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eToastMessageLength { SHORT, LONG }

    public static class NPBinding
    {
        public static readonly UI UI = new UI();
    }

    public class UI
    {
        public void ShowToast(string message, eToastMessageLength length) => Debug.Log("[toast] " + message);
    }
}
