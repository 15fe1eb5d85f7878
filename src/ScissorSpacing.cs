/*
 * Spreads the element objects evenly along the line between two anchors and updates their
 * positions every frame. Element i is placed at the fraction i divided by (count minus 1) along
 * the line. For example, five elements land at 0, 0.25, 0.5, 0.75 and 1. With fewer than two
 * elements the component never animates, which also avoids dividing by zero.
 */
using UnityEngine;

public class ScissorSpacing : MonoBehaviour
{
    public GameObject[] elements;
    public GameObject anchorA;
    public GameObject anchorB;

    private Vector3 anchorAOffset;
    private Vector3 anchorBOffset;

    private int firstIndex;
    private int lastIndex;

    private bool allowAnimate;

	// Use this for initialization
	void Start ()
    {
	    if(elements != null && elements.Length >= 2)
        {
            firstIndex = 0;
            lastIndex = elements.Length - 1;
            anchorAOffset = elements[firstIndex].transform.position - anchorA.transform.position;
            anchorBOffset = elements[lastIndex].transform.position - anchorB.transform.position;

            allowAnimate = true;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(allowAnimate)
        {
            Vector3 anchorAPosition = anchorA.transform.position;
            Vector3 anchorBPosition = anchorB.transform.position;
           
            Debug.DrawLine(anchorAPosition, anchorBPosition, Color.cyan);

            int i = 0;
            for(i = 0; i < elements.Length; i++)
            {
                float percent = ((float)i / (float)(elements.Length - 1));

                Vector3 position = Vector3.Lerp(anchorAPosition, anchorBPosition, percent);

                Debug.DrawRay(position, Vector3.up, Color.magenta);

                elements[i].transform.position = position;
            }
        }
	}
}
