/*
 * Shows one level pack's entry: its name and sprite, both chosen by pack number, and a lock icon
 * when the pack is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPackEntryUIElements : MonoBehaviour
{
    public Text packText;
    public Image packImage;
    public Image packLock;
    [Space(10)]
    public Sprite packClosed;
    public Sprite packOpened;
    [Space(10)]
    public Sprite[] packSprites;
    [Space(10)]
    public string[] packNames;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdatePack(LevelPackEntry entry)
    {
        packText.text = "Pack " + entry.packNumber;

        if (entry.locked)
        {
            packLock.enabled = true;
        }

        // packNumber is 1-based, so pack 1 uses index 0 of packSprites and packNames. Both arrays
        // need an element for every pack number.
        packImage.sprite = packSprites[entry.packNumber - 1];
        packText.text = packNames[entry.packNumber - 1];
    }
}
