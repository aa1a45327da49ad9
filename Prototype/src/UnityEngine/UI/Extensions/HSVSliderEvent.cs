/*
 * Declares a serializable Unity event that passes a Color to its listeners.
 */
namespace UnityEngine.UI.Extensions
{
    using UnityEngine;
    using UnityEngine.Events;
	
    [System.Serializable]
    public class HSVSliderEvent : UnityEvent<Color>
    {
    }
}
