/*
 * Animates one short-lived blood sprite: Start picks a random sprite and records the time, then
 * each frame fade and scale curves sampled at scaled elapsed time set its alpha and size while it
 * drifts.
 */
using UnityEngine;

public class BloodFling : MonoBehaviour
{
    public Sprite[] spriteList;

    public AnimationCurve bloodFadeCurve;
    public AnimationCurve bloodScaleCurve;

    SpriteRenderer renderer;
    Color bloodColor;

    float startTime;
    public float speed = 5;
    public float timeScale = 2;
    public Vector3 movementVector = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
        bloodColor = renderer.color;

        Sprite useSprite = spriteList[Random.Range(0, spriteList.Length)];
        renderer.sprite = useSprite;


        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // With timeScale 2, half a second after Start both curves are sampled at 1.
        float useTime = (Time.time - startTime) * timeScale;
        bloodColor.a = bloodFadeCurve.Evaluate(useTime);
        renderer.color = bloodColor;

        float scale = bloodScaleCurve.Evaluate(useTime);
        transform.localScale = new Vector3(scale, scale, scale);

        // The object is removed only once the scale curve reaches zero or below; a curve that
        // stays positive keeps it alive.
        if (transform.localScale.x <= 0)
        {
            Destroy(gameObject);
        }

        transform.Translate(movementVector * Time.deltaTime * speed);

    }
}
