/*
 * Switches music on sunrise and sunset events. Night stops any pending day coroutine and loops the
 * night track. Day stops the night loop, plays the intro, and a coroutine starts the day loop once
 * the intro's cached length has passed. Awake starts with night music, and Update restarts the
 * night loop whenever all three sources are silent.
 */
using System.Collections;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    
    public AudioSource dayIntro;
    public AudioSource dayLoop;
    public AudioSource nightLoop;

    private float dayIntroDuration;


    private void Awake()
    {
        EventManager.SubscribeSunrise(PlayDayMusic);
        EventManager.SubscribeSunset(PlayNightMusic);

        // The intro length is cached once so the coroutine knows how long to wait before the loop.
        dayIntroDuration = dayIntro.clip.length;

        PlayNightMusic();

    }

    private void PlayDayMusic()
    {
        nightLoop.Stop();

        dayIntro.Play();
        StartCoroutine(HandleDayMusic());
    }

    private void PlayNightMusic()
    {
        // Cancels a pending day-loop switch, so a sunset during the intro cannot start the day
        // loop afterwards.
        StopAllCoroutines();
        dayIntro.Stop();
        dayLoop.Stop();
        nightLoop.Play();
    }

    private void Start()
    {
        
    }

    IEnumerator HandleDayMusic()
    {
        dayIntro.Play();


        // WaitForSeconds uses scaled time, so a timeScale of 0 delays the switch to the day loop.
        yield return new WaitForSeconds(dayIntroDuration);

        // The fallback below may have started the night loop between the intro's end and this.
        nightLoop.Stop();
        dayLoop.Play();
    }

    private void Update()
    {
        // Also covers any gap between the intro ending and the day loop starting.
        if (!dayIntro.isPlaying && !dayLoop.isPlaying && !nightLoop.isPlaying)
        {
            nightLoop.Play(); 
        }


    }

    
}
