/*
 * Start spawns the scene-manager prefab; each PlayButton method then passes one fixed test scene
 * name to SceneManagerSingleton.instance.LoadScene.
 */
using UnityEngine;


public class DemoMenu : MonoBehaviour {

    [Header("Prefabs")]
    public GameObject sceneManagerPrefab;

	// Use this for initialization
	void Start () {
        GameObject newSceneMan = (GameObject)Instantiate(sceneManagerPrefab, Vector3.zero, Quaternion.identity);
	}

    void PlayButton1()
    {
        SceneManagerSingleton.instance.LoadScene("LevelTesting01");
    }

    void PlayButton2()
    {
        SceneManagerSingleton.instance.LoadScene("LevelTesting01.02");
    }

    void PlayButton3()
    {
        SceneManagerSingleton.instance.LoadScene("LevelTesting01.03");
    }

    void PlayButton4()
    {
        SceneManagerSingleton.instance.LoadScene("LevelTesting02");
    }

    void PlayButton5()
    {
        SceneManagerSingleton.instance.LoadScene("LevelTesting02.02");
    }

}
