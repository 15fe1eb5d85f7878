using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButtonUIElements : MonoBehaviour
{
    public Text levelText;
    public Image levelImage;
    public Image levelOverlay;
    public Image star1;
    public Image star2;
    public Image star3;

    private Button buttonScript;
    
    // Use this for initialization
    void Start()
    {
        buttonScript = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateButton(int packNum, LevelCompleteEntry level)
    {
        // Shown as pack and level, e.g. "2 - 7".
        levelText.text = packNum + " - " + level.levelNum;
        // Every star is switched off first, so a button reused for another level shows only that
        // level's stars.
        levelOverlay.enabled = false;
        star1.enabled = false;
        star2.enabled = false;
        star3.enabled = false;
        bool levelComplete = level.complete;
        if (levelComplete)
        {
            Debug.Log("UpdateButton for level " + level.levelNum + ". Stars: " + level.numStars + " Score: " + level.highscore);
            // A completed level always shows at least one star, even when numStars is 0. Two stars
            // need numStars of 2 or more, three need 3 or more.
            star1.enabled = true;
            if (level.numStars >=2) { star2.enabled = true; }
            if (level.numStars >=3) { star3.enabled = true; }
            
        }
    }

    
}
