/*
 * Runs once at startup: shows the app version, on mobile platforms passes the current Android
 * activity to the AppNext tracking call through Java interop, then loads the intro scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Bootstrap : MonoBehaviour
{

    public LevelLibrary levelLibrary;
    public Text versionText;

    // Use this for initialization
    void Start()
    {
        Debug.Log("<color=red>App Version: " + Application.version + "</color>");
        versionText.text = "Version " + Application.version;

        if (Application.isMobilePlatform) {
            Debug.Log("<color=blue>AppNext Init</color>");
            AndroidJavaObject activity = null;
            // The activity is fetched first because it is the argument to the tracking call below.
            using (AndroidJavaClass c1 = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
                activity = c1.GetStatic <AndroidJavaObject> ("currentActivity");


            using (AndroidJavaClass c1 = new AndroidJavaClass ("com.appnext.appnextsdk.AppnextTrack"))
                c1.CallStatic ("track", activity);    
        }
        SceneManager.LoadScene(levelLibrary.introScene);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
