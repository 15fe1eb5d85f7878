/*
 * Opens the Twitter tweet-intent page in the browser, pre-filled with a completion message. When a
 * pack is set, the message includes the pack and level, so pack 2 level 7 reads as "2-7". Pack 0
 * keeps the generic text. The text and language are URL-escaped before being added to the address.
 */
using UnityEngine;

public static class SocialHelper 
{
    const string twitterAddress = "http://twitter.com/intent/tweet";
    const string tweetLanguage = "en";

    public static void ShareToTwitter()
    {
        string twitterMessage = "I just completed another level in Cats in Heat!";

        if (SceneManagerSingleton.instance != null)
        {
            int currentPack = SceneManagerSingleton.GetCurrentPackNumber();
            
            if (currentPack != 0)
            {
                int currentLevel = SceneManagerSingleton.GetCurrentLevelNumber();
                twitterMessage = "I just completed level " + currentPack + "-" + currentLevel + " in Cats in Heat!";
            }
        }

        Application.OpenURL(twitterAddress + 
            "?text=" + WWW.EscapeURL(twitterMessage) + 
            "&lang=" + WWW.EscapeURL(tweetLanguage));
    }
}
