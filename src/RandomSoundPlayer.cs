/*
 * Plays one randomly chosen sound. After that clip's length it raises the global sound-complete
 * event and tells the MobBase on the parent object that it is done.
 */
using System;
using System.Collections;
using UnityEngine;

public class RandomSoundPlayer : MonoBehaviour
{
    public AudioSource[] sounds;


    /// <summary>
    /// The coroutine reads this before its first yield, which StartCoroutine runs at once, so each
    /// call waits for its own clip's length.
    /// </summary>
    private float duration;

    public void PlaySound()
    {

        System.Random random = new System.Random();
        // Next returns 0..Length-1. With an empty array the index 0 is out of range.
        int rand = random.Next(sounds.Length);
        duration = sounds[rand].clip.length;
        StartCoroutine(PlayAndTrigger(sounds[rand]));
    }


    IEnumerator PlayAndTrigger(AudioSource sound)
    {
        sound.Play();

        yield return new WaitForSeconds(duration);

        EventManager.TriggerMobRandomSoundComplete();

        // Requires a parent transform with a MobBase component.
        transform.parent.GetComponent<MobBase>().DonePlayingRandomSound();


    }

    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }

}
