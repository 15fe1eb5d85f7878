/*
 * Draws a line between offset points on two transforms that sags by a curve scaled by arcHeight,
 * and destroys itself when either transform is gone, the line thins to nothing, or the arc drops
 * below -5.
 */
using UnityEngine;

public class BloodString : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public Transform transformA;
    public Transform transformB;

    public Vector3 localOffsetA;
    public Vector3 localOffsetB;

    public AnimationCurve dripCurve;
    public float arcHeight;

    int totalSegments;
    public int numSegments = 10;

    private float thickness = 1;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (transformA != null && transformB != null)
        {
            totalSegments = numSegments + 2;

            lineRenderer.SetVertexCount(totalSegments);
            lineRenderer.SetWidth(thickness, thickness);

            int i = 0;
            //segments
            totalSegments = numSegments + 2;

            lineRenderer.SetVertexCount(totalSegments);

            for (i = 0; i < totalSegments; i++)
            {
                // Runs from 0 to 1 inclusive; with numSegments 10 there are twelve vertices at
                // steps of 1/11.
                float lerpVal = (float)i / (float)(totalSegments - 1);

                float parabola = dripCurve.Evaluate(lerpVal) * arcHeight;

                Vector3 posInterpA = transformA.TransformPoint(localOffsetA);
                Vector3 posInterpB = transformB.TransformPoint(localOffsetB);

                Vector3 posInterp = Vector3.Lerp(posInterpA, posInterpB, lerpVal);
                posInterp.y += parabola;

                lineRenderer.SetPosition(i, posInterp);
            }

            //drip by lowering the arc height
            arcHeight -= Time.deltaTime * 2f;

            //change thickness with distance/tension
            float distance = Vector3.Distance(transformA.position, transformB.position);

            // Thickness falls with squared distance between the transform positions: at distance 3
            // it is 0.9, and past about 9.5 it reaches zero; clamping caps it at 2 when close.
            thickness = Mathf.Pow(3f / distance, 2f) - .1f;
            thickness = Mathf.Clamp(thickness, 0, 2);

            //destroy
            if (thickness <= 0 || arcHeight < -5)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
