/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkTester : MonoBehaviour {
}
