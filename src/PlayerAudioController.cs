/*
 * Plays a player's sound clips as one-shots on a shared source. PlayAudioFromList picks one clip
 * at random from a list such as JumpClips or ThrowClips, and PlaySpecificSound plays a given clip
 * at full volume.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAudioController : MonoBehaviour
{
    public AudioSource AudioSource;

    public List<AudioClip> JumpClips;
    public List<AudioClip> LandClips;
    public List<AudioClip> ThrowClips;

    [Header("Catch for Tools")]
    public List<AudioClip> CatchHammerClips;
    public List<AudioClip> CatchSpannerClips;
    public List<AudioClip> CatchScrewdriverClips;
    
    // Start is called before the first frame update
    void Start()
    {
        // Replaces the Inspector value with this object's own AudioSource.
        AudioSource = transform.GetComponent<AudioSource> ();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayAudioFromList(List<AudioClip> clips, float volume = 1f)
    {
        int index = Random.Range(0, clips.Count);
        AudioSource.PlayOneShot(clips[index], volume);
    }
    
    public void PlaySpecificSound(AudioClip clip) {
        AudioSource.PlayOneShot(clip);
    }
}
