/*
 * A single persistent sound player: the first instance survives scene loads and becomes
 * SharedSoundManager, later copies destroy themselves, and every sound goes through one
 * AudioSource, so each new clip replaces whatever was playing.
 */
using UnityEngine;

//A global Sound manager gameobject. Handles game sounds.
public class SoundManager : MonoBehaviour {

	//audio source component to play sounds with
	[SerializeField]
	public AudioSource soundSource;

    /// <summary>
    /// Set by the first instance in Awake; stays null until some SoundManager has woken.
    /// </summary>
    public static SoundManager SharedSoundManager { get; private set; }

       
    //low pitch setting for background music. Used to randomly set the pitch
    [SerializeField]
    float lowPitchRange;

    //high pitch setting for background music. Used to randomly set the pitch
    [SerializeField]
    float highPitchRange;

    //initial volume of the sound source (needed for muting-unmuting only)
    float initialSoundVolume;


    void Awake()
    {
        //make sure that the sound manager is not destroyed when the scene is changed
        if(SoundManager.SharedSoundManager == null)
        {
            // Keeps this object alive across scene loads so the shared reference stays valid.
            DontDestroyOnLoad(gameObject);
            SharedSoundManager = this;
        }
        else if(this != SoundManager.SharedSoundManager)
        {
            //destroy duplicate sound manager GameObject. For some reason two sound manager was created at the same time.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Captured once after Awake; UnMuteSound restores this value, so muting to 0 does not lose
        // the configured level.
        initialSoundVolume = soundSource.volume;
    }

    //play a random sound from the sent list
    public void PlayRandomSound(bool randomizePitch, bool loop, params AudioClip[] clips)
    {
        //get a random index
        int randomIndex = Random.Range(0, clips.Length);
        //play the random sound
        PlaySound(randomizePitch, clips[randomIndex], loop);
    }

    //play the specified sound
    public void PlaySound(bool randomizePitch, AudioClip audioClip, bool loop)
    {
        //randomize the pitch of the sound
        if(randomizePitch)
        {
            //calculate a random pitch between the low and high range
            float randomPitch = Random.Range(this.lowPitchRange, this.highPitchRange);
            //set the sound source pitch
            this.soundSource.pitch = randomPitch;
        }
            
        //set looping
        soundSource.loop = loop;
        //set the sound clip
        soundSource.clip = audioClip;
        //play the sound
        soundSource.Play();
    }

	/// <summary>
	/// Silences through volume alone, so a looping clip keeps playing and becomes audible again on
	/// UnMuteSound.
	/// </summary>
	public void MuteSound()
	{
		soundSource.volume = 0;
	}

	public void UnMuteSound()
	{
		soundSource.volume = initialSoundVolume;
	}

	public void StopSound()
	{
		// Leaves clip, loop and pitch on the source; the next PlaySound overwrites clip and loop,
		// while pitch stays as it was unless randomized.
		if(soundSource.isPlaying)
			soundSource.Stop();
	}

}
