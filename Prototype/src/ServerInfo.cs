/*
 * Editor-creatable asset holding a hosting server's public IP, priority and notes.
 */
using UnityEngine;

[CreateAssetMenu]
public class ServerInfo : ScriptableObject
{
	[Header("public ip of hosting server")]
	public string serverIP;
	[Header("priority of server.Useful for load balancing")]
	public int priority;

	[Multiline]
	[Header("Server Dev Notes")]
	public string Description;

}
