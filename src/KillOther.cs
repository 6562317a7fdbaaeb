/*
 * Kill destroys the assigned ObjToKill, not the object holding this script.
 */
using UnityEngine;

public class KillOther : MonoBehaviour
{

	public GameObject ObjToKill;

	public void Kill()
	{
		Destroy (ObjToKill);
	}

}
