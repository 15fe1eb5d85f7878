/*
 * Static helpers that show, hide and fade CanvasGroups. The fade methods are coroutines: they must
 * be run with StartCoroutine and take one step per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class UITools
{
    /// <summary>
    /// Showing and hiding set alpha, interactable and blocksRaycasts together; a null group is only
    /// logged.
    /// </summary>
    public static void ShowGroup(CanvasGroup canvasGroup)
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
        else
        {
            Debug.LogError("ShowGroup() canvasGroup is null");
        }
    }

    public static void HideGroup(CanvasGroup canvasGroup)
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        else
        {
            Debug.LogWarning("HideGroup() canvasGroup is null");
        }
    }

    public static IEnumerator FadeGroupOut(CanvasGroup canvasGroup, float speed, System.Action callback = null)
    {
        // Alpha drops by deltaTime × speed each frame, so speed 2 fades from 1 in about half a
        // second; a group that is already transparent goes straight to HideGroup.
        while (canvasGroup.alpha > 0)
        {
            float fadeAmount = Time.deltaTime * speed;
            canvasGroup.alpha -= fadeAmount;

            yield return null;
        }

        HideGroup(canvasGroup);

        if(callback != null)
        {
            callback();
        }
    }

    public static IEnumerator FadeGroupIn(CanvasGroup canvasGroup, float speed, System.Action callback = null, bool blockRaycasts = true)
    {
        if(!canvasGroup.gameObject.activeSelf)
        {
            canvasGroup.gameObject.SetActive(true);
        }

        while (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += Time.deltaTime * speed;
            yield return null;
        }

        // With blockRaycasts false, interactable and blocksRaycasts are left unchanged;
        // IntroCanvasHandler does this for its instruction overlay.
        if(blockRaycasts)
        {
            ShowGroup(canvasGroup);
        }

        if (callback != null)
        {
            callback();
        }
    }
}
