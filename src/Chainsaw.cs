/*
 * Animates the chainsaw by alternating its renderer between two sprites, switching at most once
 * every 0.025 seconds of game time.
 */
using UnityEngine;

public class Chainsaw : PlaceableTool
{
    public GameObject chainsawToothPrefab;
    public SpriteRenderer chainsawSprite;

    public Sprite spriteA;
    public Sprite spriteB;

    float lastTime;
    int teethSpawned;

    private bool onA = true;

	// Use this for initialization
	void Start()
    {
	}

    // Update is called once per frame
    void Update()
    {
        // Because lastTime resets on every swap, at 60 fps the sprite alternates on every frame.
        if(Time.time - lastTime >= 0.025f)
        {
            if(onA) chainsawSprite.sprite = spriteA;
            else chainsawSprite.sprite = spriteB;

            onA = !onA;
            lastTime = Time.time;
        }
	}
}
