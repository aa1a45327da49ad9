/*
 * Toggles a screenshot panel between expanded and collapsed on each click, and clears the opposite
 * Animator flag so only one state is requested at a time.
 */
using UnityEngine;


public class sshot_manager : MonoBehaviour
{
private int expanded;

private void OnMouseDown()
{
if(expanded == 0)
{
   			   GetComponent<Animator>().SetBool("SSHOT_EXPAND", true);
                GetComponent<Animator>().SetBool("SSHOT_COLLAPSE", false);
                expanded = 1;
return;	
}

if(expanded == 1)
{
    GetComponent<Animator>().SetBool("SSHOT_EXPAND", false);
    GetComponent<Animator>().SetBool("SSHOT_COLLAPSE",true);
    expanded = 0;
return;
}
}
}
