/*
 * During play, while Space is held or LevelManager.flameOn is set, each physics step pushes and
 * roasts everything within 8 units along the tool's up direction on kittenMask. The flame sprite's
 * alpha flares up while firing and fades otherwise.
 */
using UnityEngine;

public class Flamethrower : PlaceableTool {
  int kittenMask;
  ParticleSystem particles;
  Color flameOnColor = Color.white;
  public SpriteRenderer flameOnSprite;
  float randomFlameOnMultiplier = 1;
  public float powerMultiplier = 1.0f;

  void Awake () {
    kittenMask = 768;
    particles = GetComponentInChildren<ParticleSystem> ();
    particles.enableEmission = false;

    flameOnColor.a = 0;
    if(flameOnSprite) {
      flameOnSprite.color = flameOnColor;
    }

    // Chosen once per instance, so flamethrowers flare at different speeds.
    randomFlameOnMultiplier = Random.Range (1.0f, 2.0f);
  }

  void FixedUpdate () {
    if(LevelManager.instance.state == GameStates.Playing) {
      if(Input.GetKey (KeyCode.Space) || LevelManager.instance.flameOn) {
        // Reduces to transform.up, because the particle position cancels out.
        Vector3 direction = particles.transform.position + transform.up - particles.transform.position;
        Debug.DrawRay (particles.transform.position, direction * 8, Color.red);
        RaycastHit2D[] hit2Ds = Physics2D.RaycastAll (transform.position, direction, 8, kittenMask);
        foreach(RaycastHit2D hit2D in hit2Ds) {
          // Falls with the distance to the hit collider's transform: at 2 units with
          // powerMultiplier 1 it is 50, and at 8 units it is 12.5.
          float force = 100 * powerMultiplier / Vector3.Distance (hit2D.collider.transform.position, transform.position);
          hit2D.collider.GetComponent<Rigidbody2D>().AddForce (transform.up * force);

          CatPart catPart = hit2D.collider.gameObject.GetComponent<CatPart>();
          if(catPart != null) {
            catPart.Roast();
          }
        }

        particles.enableEmission = true;
        // Rises by 20 times the multiplier per second while firing, against the steady 2.5 per
        // second decay below, and is then clamped to 0..1.
        flameOnColor.a += Time.deltaTime * 20.0f * randomFlameOnMultiplier;
      }
      else {
        particles.enableEmission = false;
      }
    }
    else {
      particles.enableEmission = false;
    }
    if(flameOnSprite) {
      flameOnSprite.color = flameOnColor;
    }
    flameOnColor.a -= Time.deltaTime * 2.5f;
    flameOnColor.a = Mathf.Clamp (flameOnColor.a, 0, 1);
  }
}
