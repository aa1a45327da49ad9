/*
 * Serializable UnityEvent with a bool argument, for Inspector-wired handlers.
 */
using UnityEngine.Events;

[System.Serializable]
public class ToggleEvent : UnityEvent<bool>
{
}
