/*
 * Plays a randomly chosen ambient clip at random intervals. Each wait is drawn between
 * minRandomTime and maxRandomTime seconds and counted down by frame time.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmbientSounds : MonoBehaviour
{
    // Start is called before the first frame update
    public AudioSource audioSource;
    public List<AudioClip> ambientClips;
    public float minRandomTime, maxRandomTime;
    float timer;
    void Start()
    {
        timer = Random.Range(minRandomTime, maxRandomTime);
        // Replaces whatever source was set in the Inspector with the AudioSource on this same
        // object.
        audioSource = transform.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            PlayAudioFromList(ambientClips);
            timer = Random.Range(minRandomTime, maxRandomTime);
        }
    }

    public void PlayAudioFromList(List<AudioClip> clips, float volume = 1f) {
        // Integer Random.Range excludes the upper bound, so every clip index can come up; the list
        // needs at least one clip.
        int index = Random.Range(0, clips.Count);
        audioSource.PlayOneShot(clips[index], volume);
    }
}
