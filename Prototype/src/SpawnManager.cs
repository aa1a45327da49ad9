/*
 * Keeps object pools for eight obstacle kinds, each an inspector-filled array of prebuilt
 * GameObjects. Each pickup method scans its array for the first inactive object, calls
 * ActivateKattay on it and returns it. When every object in that pool is active it returns null
 * instead, so callers must handle null. ResetPools deactivates every pooled object, while
 * fadeOutActiveObstacles only starts an iTween fade on the active ones.
 */
using UnityEngine;

public partial class SpawnManager : MonoBehaviour
{
/// <summary>
/// Every element must be assigned, or the loops below throw. An inactive object counts as free and
/// an active one as in use.
/// </summary>
public GameObject[] circles, cylinders, pistons, fans, triArcs, sprouts, gates, capsules;
public static SpawnManager _instance;
void Awake() { _instance = GetComponent<SpawnManager>(); }

/// <summary>
/// Deactivation is what marks an object as free, so after this call every slot is available to the
/// pickup methods.
/// </summary>
public void ResetPools()
{
int i = 0;
	for(i=0;i<circles.Length;i++)
			{
					circles[i].SetActive(false);
			}

i=0;

	for(i=0;i<cylinders.Length;i++)
			{
					cylinders[i].SetActive(false);

			}
			
i=0;

	for(i=0;i<pistons.Length;i++)
			{
				pistons[i].SetActive(false);

			}		


i=0;

				for(i=0;i<fans.Length;i++)
			{
				fans[i].SetActive(false);

			}		

i=0;


	for(i=0;i<triArcs.Length;i++)
			{
					triArcs[i].SetActive(false);

			}

i=0;


	for(i=0;i<sprouts.Length;i++)
			{
				sprouts[i].SetActive(false);

			}

i=0;
	for(i=0;i<gates.Length;i++)
			{
				gates[i].SetActive(false);

			}

i=0;
	for(i=0;i<capsules.Length;i++)
			{
				capsules[i].SetActive(false);

			}


}


public GameObject pickupCircle()
{

			for(int i=0;i<circles.Length;i++)
			{
				// activeInHierarchy is also false when a parent is inactive, so such an object is
				// treated as free here.
				if(circles[i].activeInHierarchy == false)
				{
					circles[i].GetComponent<KattayManager>().ActivateKattay();
					return circles[i];							
				}
			}

return null;
}

public GameObject pickupCylinder()
{

			for(int i=0;i<cylinders.Length;i++)
			{
				if(cylinders[i].activeInHierarchy == false)
				{
					cylinders[i].GetComponent<KattayManager>().ActivateKattay();
					 return cylinders[i];							
				}
			}
return null;
}

public GameObject pickupPiston()
{

			for(int i=0;i<pistons.Length;i++)
			{
				// Lookup is first-fit: with pistons [active, inactive, inactive], index 1 is
				// chosen.
				if(pistons[i].activeInHierarchy == false)
				{
					pistons[i].GetComponent<KattayManager>().ActivateKattay();
					return pistons[i];							
				}
			}
// Null means this pool is exhausted, and nothing grows the array.
return null;
}

public GameObject pickupFan()
{

			for(int i=0;i<fans.Length;i++)
			{
				if(fans[i].activeInHierarchy == false)
				{
					fans[i].GetComponent<KattayManager>().ActivateKattay();
					return fans[i];							
				}
			}

return null;
}

public GameObject pickupGate()
{

			for(int i=0;i<gates.Length;i++)
			{
				if(gates[i].activeInHierarchy == false)
				{
					gates[i].GetComponent<KattayManager>().ActivateKattay();
					return gates[i];							
				}
			}

return null;
}

public GameObject pickupTriArc()
{

			for(int i=0;i<triArcs.Length;i++)
			{
				if(triArcs[i].activeInHierarchy == false)
				{
					triArcs[i].GetComponent<KattayManager>().ActivateKattay();
					 return triArcs[i];							
				}
			}

return null;
}

public GameObject pickupSprout()
{

			for(int i=0;i<sprouts.Length;i++)
			{
				if(sprouts[i].activeInHierarchy == false)
				{
					sprouts[i].GetComponent<KattayManager>().ActivateKattay();
					 return sprouts[i];							
				}
			}

return null;
}


public GameObject pickupCapsule()
{

			for(int i=0;i<capsules.Length;i++)
			{
				if(capsules[i].activeInHierarchy == false)
				{
					capsules[i].GetComponent<KattayManager>().ActivateKattay();
					 return capsules[i];							
				}
			}

return null;
}



public void fadeOutActiveObstacles()
{
int i=0;
	for(i=0;i<circles.Length;i++)
			{
				if(circles[i].activeInHierarchy)
				{
					// Fades alpha to 0 over 0.3 seconds. The object stays active, so it keeps its
					// pool slot until it is deactivated.
					iTween.FadeTo(circles[i],0f,0.3f);
				}
			}
i=0;
	for(i=0;i<cylinders.Length;i++)
			{
				if(cylinders[i].activeInHierarchy)
				{
					iTween.FadeTo(cylinders[i],0f,0.3f);
				}
			}
i=0;	
	for(i=0;i<pistons.Length;i++)
			{
				if(pistons[i].activeInHierarchy)
				{
					iTween.FadeTo(pistons[i],0f,0.3f);
				}
			}

i=0;
				for(i=0;i<fans.Length;i++)
			{
				if(fans[i].activeInHierarchy)
				{
					iTween.FadeTo(fans[i],0f,0.3f);
				}
			}		
i=0;
	for(i=0;i<triArcs.Length;i++)
			{
				if(triArcs[i].activeInHierarchy)
				{
					iTween.FadeTo(triArcs[i],0f,0.3f);
				}
			}		


i=0;			
	for(i=0;i<sprouts.Length;i++)
			{
				if(sprouts[i].activeInHierarchy)
				{
					iTween.FadeTo(sprouts[i],0f,0.3f);
				}
			}
i=0;
	for(i=0;i<gates.Length;i++)
			{
				if(gates[i].activeInHierarchy)
				{
					iTween.FadeTo(gates[i],0f,0.3f);
				}
			}




i=0;
	for(i=0;i<capsules.Length;i++)
			{
				if(capsules[i].activeInHierarchy)
				{
					iTween.FadeTo(capsules[i],0f,0.3f);
				}
			}


}


}
