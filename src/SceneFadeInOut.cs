/*
 * Fades every graphic in thingsToFade to transparent or opaque with CrossFadeAlpha, and reports
 * the Fade menu element to ActiveMenuManager. Start fades to clear over 1.5 seconds. Fading to
 * black marks Fade active, and fading to clear marks it disabled, each reported through Invoke at
 * 90% of the fade time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SceneFadeInOut : MonoBehaviour
{
    public List<Graphic> thingsToFade = new List<Graphic>();

    void Start()
    {
        FadeToClear(1.5f);
    }

    public void FadeToClear(float time)
    {
        for (int i = 0; i < thingsToFade.Count; i++)
        {
            if (thingsToFade[i])
            {
                // A disabled graphic is enabled first, so the cross fade on it can be seen.
                if (thingsToFade[i].isActiveAndEnabled == false)
                {
                    thingsToFade[i].enabled = true;
                }

                // With ignoreTimeScale false, the fade follows Time.timeScale.
                thingsToFade[i].CrossFadeAlpha(0, time, false);
            }
        }

        if (thingsToFade.Count >= 0)
        {
            // Completion is reported before the fade ends: with time 1.5 the callback fires at
            // 1.35 seconds.
            Invoke("FadeToClearComplete", time * 0.9f);
        }
    }

    public void FadeToBlack(float time)
    {
        for (int i = 0; i < thingsToFade.Count; i++)
        {
            if (thingsToFade[i])
            {
                if (thingsToFade[i].isActiveAndEnabled == false)
                {
                    thingsToFade[i].enabled = true;
                }

                thingsToFade[i].CrossFadeAlpha(1, time, false);
            }
        }

        if (thingsToFade.Count >= 0)
        {
            Invoke("FadeToBlackComplete", time * 0.9f);
        }
    }

    void FadeToBlackComplete()
    {
        if (ActiveMenuManager.instance)
        {
            ActiveMenuManager.instance.UiMenuElementActivated(UiMenuElements.Fade);
        }
    }

    void FadeToClearComplete()
    {
        if (ActiveMenuManager.instance)
        {
            ActiveMenuManager.instance.UiMenuElementDisabled(UiMenuElements.Fade);
        }
    }
}
