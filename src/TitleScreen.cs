using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour
{
    public Image logo;
    public AudioSource audio;
    public CanvasGroup blackGroup;

    public GameObject sceneManagerPrefab;

    bool fading;

    // Use this for initialization
    void Start ()
    {
        blackGroup.alpha = 1;

        // The scene manager is created here because LoadScene below needs its instance.
        GameObject sceneMan = (GameObject)Instantiate(sceneManagerPrefab, Vector3.zero, Quaternion.identity); //Mobile needs this

        if (Application.isMobilePlatform)
        {
            // Get information on the fullscreen resolutions:
            Resolution[] resolutions = Screen.resolutions;

            // Find the largest width, and associated resolution:
            int maxResolutionIndex = -1;
            int maxResolutionWidth = 0;
            for (var i = 0; i < resolutions.Length; i++)
            {
                if (resolutions[i].width > maxResolutionWidth)
                {
                    maxResolutionWidth = resolutions[i].width;
                    maxResolutionIndex = i;
                }
            }

            // If no largest resolution could determined, skip setting a resolution and
            // allow Unity to automatically set the resolution for the user
            if (maxResolutionIndex != -1)
            {
                Resolution res = resolutions[maxResolutionIndex];
                // Rendering at a quarter of the largest resolution gives a pixelated look;
                // 1920x1080 becomes 480x270.
                int width = (int)(res.width * 0.25f); //scaling when you divide by 4 gives us a nice spritey feeling
                int height = (int)(res.height * 0.25f);

                Screen.SetResolution(width, height, true);
            }
            else
            {
                Debug.Log("No max resolution");
            }
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(!fading)
        {
            if(blackGroup.alpha > 0)
            {
                // The fade from black takes about one second. After a tap, both the screen and the
                // music fade out at the same rate.
                blackGroup.alpha -= Time.deltaTime;
            }
        }
        else
        {
            if(blackGroup.alpha < 1)
            {
                blackGroup.alpha += Time.deltaTime;
                audio.volume -= Time.deltaTime;
            }
        }

        logo.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Sin(Time.time * 3) * 5));

        float scale = 1f + (Mathf.Sin(Time.time * 4) * 0.1f);
        logo.transform.localScale = new Vector3(scale, scale, scale);

        if(Input.GetMouseButtonDown(0))
        {
            fading = true;
            // Every press calls LoadScene again. The fade only changes what is drawn.
            SceneManagerSingleton.instance.LoadScene("MainMenu01");
        }
    }
}
