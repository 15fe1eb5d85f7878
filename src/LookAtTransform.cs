/*
 * Each frame, turns this object to face a target using a chosen world-up axis. It then applies an
 * extra local rotation, for example (0, 180, 0) to face directly away.
 */
using UnityEngine;

public class LookAtTransform : MonoBehaviour 
{
	public Transform target;
	public Vector3Directions worldUp = Vector3Directions.Up;
	public Vector3 postRotate = Vector3.zero;

	Vector3 worldUpVector = Vector3.up;

	void Start () 
	{
	
	}
	
	void Update () 
	{
		// The enum is mapped again every frame, so changing it in the inspector takes effect at
		// once.
		switch (worldUp) {
			case Vector3Directions.Back:		worldUpVector = Vector3.back;		break;
			case Vector3Directions.Down:		worldUpVector = Vector3.down;		break;
			case Vector3Directions.Forward:		worldUpVector = Vector3.forward;	break;
			case Vector3Directions.Left:		worldUpVector = Vector3.left;		break;
			case Vector3Directions.Right:		worldUpVector = Vector3.right;		break;
			case Vector3Directions.Up:			worldUpVector = Vector3.up;			break;
		}

		this.transform.LookAt( target, worldUpVector );
		this.transform.Rotate( postRotate, Space.Self );
	}

	public enum Vector3Directions {
		Back,
		Down,
		Forward,
		Left,
		Right,
		Up
	}
}
