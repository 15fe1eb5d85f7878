/*
 * Moves and spins this object each frame at constant per-second rates.
 */
using UnityEngine;

public class ModifyTransform : MonoBehaviour 
{
	public Vector3 translation = Vector3.zero;
	public Vector3 rotation = Vector3.zero;

	void Update () 
	{
		this.transform.Translate( translation * Time.deltaTime );
		this.transform.Rotate( rotation * Time.deltaTime );
	}
	
	
}
