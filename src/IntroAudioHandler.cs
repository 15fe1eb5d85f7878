/*
 * Plays the intro soundtrack through three AudioSources added to this object: a looping intro, a
 * one-shot fill and a looping main track. Update pulses a beat visualizer from the intro loop's
 * playback time. FillOnNextBeat waits for a beat boundary, plays the fill, and passes the fill
 * duration to the IntroLogoHandler on the same object before switching to the main loop. SkipIntro
 * may be called before or after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroAudioHandler : MonoBehaviour
{
    const float BPM = 45;
    /// <summary>
    /// Seconds per beat: 60 / 45 ≈ 1.333 s.
    /// </summary>
    const float SPB = 60f / BPM;

    public AudioClip introLoop;
    public AudioClip fill;
    public AudioClip mainLoop;

    public CanvasGroup beatVisualizer;

    AudioSource introLoopSource;
    AudioSource fillSource;
    AudioSource mainLoopSource;

    IntroLogoHandler logoHandler;    

    bool skipIntro;

	// Use this for initialization
	void Start ()
    {
        logoHandler = GetComponent<IntroLogoHandler>();

        introLoopSource = gameObject.AddComponent<AudioSource>();
        introLoopSource.clip = introLoop;
        introLoopSource.playOnAwake = false;
        introLoopSource.loop = true;
        introLoopSource.volume = 0.75f;
        fillSource = gameObject.AddComponent<AudioSource>();
        fillSource.clip = fill;
        fillSource.playOnAwake = false;
        mainLoopSource = gameObject.AddComponent<AudioSource>();
        mainLoopSource.clip = mainLoop;
        mainLoopSource.playOnAwake = false;
        mainLoopSource.loop = true;

        // SkipIntro can run before Start, when the sources don't exist yet; the flag makes Start
        // begin with the main loop instead.
        if(skipIntro)
        {
            mainLoopSource.Play();
        }
        else
        {
            introLoopSource.Play();
        }
    }

    public void SkipIntro()
    {
        skipIntro = true;

        if(introLoopSource != null)
        {
            introLoopSource.Stop();
        }

        if(mainLoopSource != null)
        {
            mainLoopSource.Play();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Alpha falls from 1 to 0 over each beat: at 2.0 s, 2.0 % 1.333 = 0.667, so alpha is 1 -
        // 0.5 = 0.5.
        float beatVisAlpha = 1f - ((introLoopSource.time) % SPB) / SPB;
        beatVisualizer.alpha = beatVisAlpha;
    }

    public void FillOnNextBeat()
    {
        float fillLength = fillSource.clip.length;
        // With a 1 s fill at intro time 3.0 s, (3.0 - 1.0) % 1.333 = 0.667, so the wait is 1.333 -
        // 0.667 = 0.667 s.
        float timeTillBeat = (SPB) - ((introLoopSource.time - fillLength) % SPB);

        StartCoroutine(PlayFillCoroutine(timeTillBeat));
    }

    public IEnumerator PlayFillCoroutine(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        float waitForFillTime = fillSource.clip.length * 0.95f; //Wait for fill to finish
        fillSource.Play();

        logoHandler.BeginLogoSmash(waitForFillTime);

        yield return new WaitForSeconds(waitForFillTime);
        mainLoopSource.Play();
        // The intro loop is paused rather than stopped, so its time freezes and the beat
        // visualizer stops pulsing.
        introLoopSource.Pause();
    }
}
