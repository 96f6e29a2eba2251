/*
 * Freezes game time at start. Once PlayPaticle1 runs, it shows three particle objects and steps
 * particle1 by unscaled frame time every frame, so it plays while timeScale is 0.
 */
using UnityEngine;

public class PlayPaticle : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particle1;
    [SerializeField]
    private ParticleSystem particle2;
    [SerializeField]
    private ParticleSystem particle3;

    private bool isPlay;
    void Start()
    {
        Time.timeScale = 0;
        particle1.Stop();
    }

    void Update()
    {
        if (isPlay)
        {
            print("time " + Time.unscaledDeltaTime);
            particle1.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
    void PlayPaticle1()
    {
        particle1.gameObject.SetActive(true);
        particle2.gameObject.SetActive(true);
        particle3.gameObject.SetActive(true);
        isPlay = true;
        print("Play particle: " + isPlay);
        // With restart set to false, Simulate advances from the current state rather than from
        // zero.
        particle1.Simulate(Time.unscaledDeltaTime, true, false);
        particle1.Stop();
        particle1.Play();
    }
}
