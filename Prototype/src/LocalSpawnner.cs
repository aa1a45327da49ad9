	/*
	 * Replays the host's obstacle list on this client. spawnNextObstacle reads the entry at
	 * currentSpawnIndex from the host spawner's olist. spawnObstacle takes a pooled object for
	 * that entry's type, then positions, rotates, scales and activates it.
	 */
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.Networking;
	
	public class LocalSpawnner : MonoBehaviour {
		
		public int currentSpawnIndex = 0;
	
		public void spawnNextObstacle()
		{
			// The bound check stops at the last entry, so calls after the list is used up do
			// nothing.
			if(Legend._instance.hostSpawnner != null && currentSpawnIndex <= Legend._instance.hostSpawnner.olist.Count - 1)
			spawnObstacle(Legend._instance.hostSpawnner.olist[currentSpawnIndex]);
		}
	
		public void spawnObstacle(NetworkSpawnner.Obstacle obs)
		{
			GameObject acquiredObstacle = selectObStacleFromPool(obs.type);
			
			if(acquiredObstacle!= null)
			{
				acquiredObstacle.transform.position = obs.position;
				acquiredObstacle.transform.rotation = Quaternion.identity;
				acquiredObstacle.transform.Rotate(new Vector3(0,0,obs.rotation));
				acquiredObstacle.transform.localScale = obs.scale;
				// The index advances only when the pool returned an object, so a null result
				// retries the same entry on the next call.
				currentSpawnIndex++;
				acquiredObstacle.SetActive(true);
			}
		}
	
		/// <summary>
		/// Types 1 to 7 each map to one pool method; any other value yields null.
		/// </summary>
		public GameObject selectObStacleFromPool(int type)
		{
			switch (type)
			{
				case 1:
				return SpawnManager._instance.pickupCircle();
				case 2:
				return SpawnManager._instance.pickupCylinder();
				case 3:
				return SpawnManager._instance.pickupCapsule();
				case 4:
				return SpawnManager._instance.pickupPiston();
				case 5:
				return SpawnManager._instance.pickupFan();
				case 6:
				return SpawnManager._instance.pickupGate();
				case 7:
				return SpawnManager._instance.pickupTriArc();
			}
			return null;
		}
	}
