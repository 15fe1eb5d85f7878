/*
 * Makes a text popup rise 200 units per second. After half a second it fades at 5 alpha per
 * second, reaching zero in about 0.2 seconds, and then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPopup : MonoBehaviour
{
    private RectTransform transform;
    private CanvasGroup canvasGroup;
    private Text text;

    private float life = 0.5f;

    void Start()
    {
        transform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        text = GetComponent<Text>();
    }

    void Update()
    {
        transform.Translate(0f, 200f * Time.deltaTime, 0f);
        life -= Time.deltaTime;
        
        if(life <= 0f)
        {
            if(canvasGroup.alpha > 0f)
            {
                canvasGroup.alpha -= Time.deltaTime * 5f;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Fetches the text component here if it has not been set yet.
    /// </summary>
    public void SetText(string newText)
    {        
        // SetText can run before Start, when text has not yet been fetched.
        if(text == null)
        {
            text = GetComponent<Text>();
        }

        text.text = newText;
    }
}
