/*
 * A ScriptableObject asset that lists the intro scene and the level scenes of each pack. Each
 * SceneObject converts implicitly to its scene name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelLibrary", menuName = "Cats in Heat/Level Library", order = 1)]
public class LevelLibrary : ScriptableObject {

    public SceneObject introScene;
    public SceneObjectArray[] packs;
    public int numPacks = 3;

    /// <summary>
    /// Pack and level numbers are 1-based. For example, GetLevel(2, 3) reads packs[1].scenes[2] and
    /// returns it as its sceneName through the implicit string conversion.
    /// </summary>
    public string GetLevel(int packNumber, int levelNumber)
    {
        return packs[packNumber - 1].scenes[levelNumber - 1];
    }
}

[System.Serializable]
public class SceneObjectArray
{
    //should be a size of 15
    public SceneObject[] scenes;
}

[System.Serializable]
public class SceneObject
{

    //get these values from Scene/Build Settings at UnityEditor
    public string scenePath = string.Empty;
    public string sceneName = string.Empty;
    public override string ToString()
    {
        return sceneName;
    }
    public static implicit operator string(SceneObject s)
    {
        return s.sceneName;
    }

}
