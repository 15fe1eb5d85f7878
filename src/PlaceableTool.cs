/*
 * Reports a component's runtime type, which is the derived class when subclassed.
 */
using UnityEngine;

public class PlaceableTool : MonoBehaviour {	

	public System.Type GetToolType(){
		return this.GetType();
	}
}
