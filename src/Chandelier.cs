/*
 * Controls a light that, once turned on, ramps to intensity 4 over about a second, stays for
 * timeToBeEnabled seconds, then fades to 0, firing the animator's in and out triggers at each end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chandelier : MonoBehaviour
{

    public Animator animator;
    public float timeToBeEnabled = 10;

    private int inHash = Animator.StringToHash("in");
    private int outHash = Animator.StringToHash("out");

    private Light chandelier;

    private bool isAnimating = false;
    

    // Use this for initialization
    void Start()
    {
        chandelier = GetComponent<Light>();
    }

    public void TurnOn()
    {
        if (chandelier.enabled)
            return;

        chandelier.enabled = true;
        // Restarting clears any pending ramp or countdown from an earlier cycle.
        StopAllCoroutines();
        StartCoroutine(WaitForDischarge());
    }

    public void TurnOff()
    {
        StopAllCoroutines();
        chandelier.intensity = 0;
        chandelier.enabled = false;
    }

    public void ChangeIntensity(float intensity)
    {
        // Ignored during a ramp so outside values do not fight the coroutine.
        if(chandelier.enabled && !isAnimating)
            chandelier.intensity = intensity;
    }

    IEnumerator WaitForDischarge()
    {
        animator.SetTrigger(inHash);
        StartCoroutine(ChangeIntensityAnim(chandelier.intensity, 4));

        // The wait starts alongside the ramp, so the one-second ramp counts toward
        // timeToBeEnabled.
        yield return new WaitForSeconds(timeToBeEnabled);

        animator.SetTrigger(outHash);
        StartCoroutine(ChangeIntensityAnim(chandelier.intensity, 0));
    }

    void OnInAnimationEnd()
    {
    }

    void OnOutAnimationEnd()
    {
        chandelier.enabled = false;
    }


    IEnumerator ChangeIntensityAnim(float from, float to)
    {
        isAnimating = true;
        float time = 1;
        float t = 0;
        int fps = 60;
        // Steps of 1/60 s add to t, so about 60 iterations reach time 1; WaitForSeconds resolves
        // on frames, so the real duration can exceed a second.
        float dur = 1f / fps;

        while (t < time)
        {
            t += dur;
            chandelier.intensity = Mathf.Lerp(from, to, t / time);
            yield return new WaitForSeconds(dur);
        }

        chandelier.intensity = to;
        isAnimating = false;
    }
}
