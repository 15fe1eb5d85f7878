/*
 * Every frame casts two rays along this object's up axis, 4 units long and 4 units apart, against
 * layers 8 and 9. Parts on the left ray explode and are knocked down. Parts on the right ray
 * become cat burgers, score according to how roasted they were, and are destroyed. Reaching the
 * body sets the Win state. The head, body and tail flags persist across frames until the
 * PlayModeStop event runs ResetGoal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using SceneManagement = UnityEngine.SceneManagement;

public class Catomizer : MonoBehaviour {

    public GameObject catBurgerPrefab;
    public Transform catBurgerSpawnTransform;

    private int kittenMask;
    private bool headFound;
    private bool bodyFound;
    private bool tailFound;
    private bool directionDetermined;

	void OnEnable()
    {
        EventManager.StartListening(GameEvent.PlayModeStop, ResetGoal);
    }

    void OnDisable()
    {
        EventManager.StopListening(GameEvent.PlayModeStop, ResetGoal);
    }

	void Start ()
    {
        kittenMask = 1 << 9 | 1 << 8;
	}

    void Update()
    {
        SplitCatParts();   
    }

    private void SplitCatParts()
    {
        float width = 4.0f;

        // The position terms cancel, leaving transform.up flattened to 2D.
        Vector2 rayDirection = transform.position + transform.up - transform.position;
        Debug.DrawRay(transform.position, rayDirection * 4, Color.red);
        Debug.DrawRay(transform.position + transform.right * width, rayDirection * 4, Color.green);

        // Each hit is used directly as a CatPart with a Rigidbody2D, so objects on the masked
        // layers need both components.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, rayDirection, 4.0f, kittenMask);

        foreach (RaycastHit2D h in hits)
        {
            CatPart p = h.collider.gameObject.GetComponent<CatPart>();
            p.explode();

            Rigidbody2D pRigid = h.collider.GetComponent<Rigidbody2D>();
            pRigid.AddForce(new Vector2(0, -50), ForceMode2D.Impulse);
        }

        hits = Physics2D.RaycastAll(transform.position + transform.right * width, rayDirection, 4.0f, kittenMask);

        foreach (RaycastHit2D h in hits)
        {
            CatPart p = h.collider.gameObject.GetComponent<CatPart>();
            GameObject cBurger;

            float roastedPercent = p.GetRoastedPercent();

            // The base score is 100 for the head, tail and loose parts; the body raises it to 500.
            int score = 100;
            if (h.collider.gameObject == LevelManager.instance.catController.head)
            {
                headFound = true;
            }
            if (h.collider.gameObject == LevelManager.instance.catController.tail)
            {
                tailFound = true; 
            }
            if (h.collider.gameObject == LevelManager.instance.catController.body)
            {
                bodyFound = true;
                score = 500;
                cBurger = (GameObject)Instantiate(catBurgerPrefab, h.collider.gameObject.transform.position, Quaternion.identity);
                cBurger.name = "BigCatBurger";

                cBurger.layer = 10; //let it know its on the right path


                // Without a game camera the body still becomes a burger and scores, but no win is
                // declared.
                if (LevelManager.instance.gameCamera != null)
                {
                    LevelManager.instance.gameCamera.SetTarget(cBurger.transform);
                    LevelManager.instance.state = GameStates.Win;
                    LogWinToAnalytics();

                    if (LevelManager.instance.isIntro)
                    {
                        EventManager.TriggerEvent(GameEvent.LevelComplete);
                    }
                    else
                    {
                        EventManager.TriggerEvent(GameEvent.LevelComplete);
                    }

                    UITools.HideGroup(CanvasHandler.instance.playModeGroup);
                }

            }
            else
            {

                cBurger = (GameObject)Instantiate(catBurgerPrefab, h.collider.gameObject.transform.position, Quaternion.identity);

                // Other parts become small burgers on layer 11, scaled between 0.2 and 0.5, kept
                // apart from the body's layer-10 burger.
                float randomSize = Random.Range(0.2f, 0.5f);

                cBurger.transform.localScale = new Vector3(randomSize, randomSize, randomSize);
                cBurger.layer = 11;
            }
            if (directionDetermined == false)
            {
                // The head alone means head first; body and tail without the head means tail
                // first. Once set, the direction holds until ResetGoal runs.
                if (headFound && !bodyFound && !tailFound)
                {
                    Debug.Log("Head First");
                    directionDetermined = true;
                }
                if (tailFound && bodyFound && !headFound)
                {
                    Debug.Log("Tail First");
                    directionDetermined = true;
                }
            }

            // The factor runs from 0.5 at 0 roasted to 2.5 at 1. A half-roasted body gives 500 ×
            // 1.5 = 750 and a raw head gives 100 × 0.5 = 50; the cast truncates.
            score = (int)(score * (roastedPercent*2 + 0.5f));


            LevelManager.instance.AddPoints(score);

            // Removing the part stops the ray from scoring it again on the next frame.
            Destroy(h.collider.gameObject);


        }
    }

    void ResetGoal()
    {
        directionDetermined = false;
        headFound = false;
        bodyFound = false;
        tailFound = false;
    }


    #region Win Game Analytics
    private void LogWinToAnalytics()
    {
        // Sends a levelComplete custom event carrying the active scene's name.
        Debug.Log("Logging Win to Analytics for scene " + SceneManagement.SceneManager.GetActiveScene().name);

            Analytics.CustomEvent("levelComplete", new Dictionary<string, object>
        {
            { "sceneName", SceneManagement.SceneManager.GetActiveScene().name },
        });
    }

    #endregion
}
