/*
 * Tracks how roasted one cat part is, tints its renderer from white through red to grey, and
 * releases its hinge joints once fully roasted or when explode is called. Each roast call adds
 * one, and Update turns the count into the percentage other code reads.
 */
using UnityEngine;

public class KittyPart : MonoBehaviour {
    public float fullyRoasted = 2500;

    private float roasted;
    private bool attached = true;
    private HingeJoint2D[] hinges;
    private int numHinges;
    private Color targetColor = Color.white;
    private Color currentColor = Color.white;
    private float colorPercent;

    private float roastedPercentage;
    private Renderer renderer;

    // Use this for initialization
    void Start() {
        HingeJoint2D[] hinges = GetComponents<HingeJoint2D>();
        numHinges = hinges.Length;
        // Doubling means the default 2500 needs 5000 roast calls to reach 100 percent.
        fullyRoasted = fullyRoasted * 2;
        renderer = GetComponentInChildren<Renderer>();

        // Every instance logs an error naming itself and pauses the editor when it starts.
        Debug.LogError("KittyPart is Obsolete. Replace with CatPart: " + this.name);
        Debug.Break();
    }

    // Update is called once per frame
    void Update() {
        roastedPercentage = roasted / fullyRoasted;
        // Below 0.75, green and blue fade together, so 0.5 gives (1, 0.5, 0.5); from 0.75 up it
        // turns grey, with 0.75 giving about 0.33.
        if (roastedPercentage < .75f) {
            float col = Mathf.Lerp(1f, 0f, roastedPercentage);
            targetColor = new Color(1f, col, col);
        } else {
            float col = Mathf.Lerp(1f, .1f, roastedPercentage);
            targetColor = new Color(col, col, col);
        }

        if (renderer != null) {
            currentColor = renderer.material.color;
            if (currentColor != targetColor) {
                renderer.material.color = Color.Lerp(currentColor, targetColor, colorPercent);
                // The blend factor grows by 0.03 per second while the colours differ and resets
                // once they match.
                colorPercent += .03f * Time.deltaTime;
            } else {
                colorPercent = 0f;
            }
        }

        if (roasted >= fullyRoasted && attached) {
            explode();
        }
    }

    public void roast() {
        //roast the things
        roasted++;
    }

    public void explode(){
        if (attached) {
            attached = false;
            HingeJoint2D[] hinges = GetComponents<HingeJoint2D>();
            for (int h = 0; h < numHinges; h++) {
                hinges[h].enabled = false;
            }
        }
    }

    public float getRoastedPercentage() {
        return roastedPercentage;
    }
}
