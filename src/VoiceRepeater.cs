/*
 * Repeats the user's voice: a looping one-second microphone buffer is polled every frame, its
 * loudness decides when capture starts and stops, and the captured samples are replayed through
 * the attached AudioSource. While the status is Started, Update calls Listen, which measures with
 * DetectVoice, then RecordSound, then CheckSamplesToLips during playback. The static events mark
 * the cycle: listening starts, talking starts when playback begins, loudness while playing,
 * talking ends when playback finishes, and listening is re-armed after a delay.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class VoiceRepeater : MonoBehaviour
{
    /// <summary>
    /// Delegates for event OnStartListeningEvent
    /// </summary>
    public delegate void OnStartListeningDelegate();

    /// <summary>
    /// Delegates for event OnStartTalkingEvent
    /// </summary>
    public delegate void OnStartTalkingDelegate();

    /// <summary>
    /// Delegates for event OnTalkingEvent
    /// </summary>
    public delegate void OnTalkingDelegate(float volume);

    /// <summary>
    /// Delegates for event OnMuteLevelTalkingEvent
    /// </summary>
    public delegate void OnMuteLevelTalkingDelegate(float volume);

    /// <summary>
    /// Delegates for event OnEndTalkingEvent
    /// </summary>
    public delegate void OnEndTalkingDelegate();

    /// <summary>
    /// Static, so every instance raises the same events; each is invoked only when it has
    /// subscribers.
    /// </summary>
    public static event OnStartListeningDelegate OnStartListeningEvent;
    public static event OnStartTalkingDelegate OnStartTalkingEvent;
    public static event OnTalkingDelegate OnTalkingEvent;
    public static event OnMuteLevelTalkingDelegate OnMuteLevelTalkingEvent;
    public static event OnEndTalkingDelegate OnEndTalkingEvent;

    /// <summary>
    /// State of the service
    /// </summary>
    public enum ServiceStatus
    {
        /// <summary>
        /// Set in Awake; StartService acts only from this state, so once Stopped the service cannot
        /// be started again.
        /// </summary>
        NotStarted,
        Started,
        Paused,
        Stopped,
    }

    /// <summary>
    /// AudioSource component required to play the audio
    /// </summary>
    private AudioSource audioSource;

    /// <summary>
    /// Reference to the audio clip recording the AudioSource component
    /// </summary>
    private AudioClip audioClip;

    /// <summary>
    /// Sample recording in each iteration
    /// </summary>
    private float[] samplesToTest;

    // Capture
    private bool record = false;
    /// <summary>
    /// True from the start of a playback until Update sees the AudioSource stop, so the end event
    /// fires once per playback.
    /// </summary>
    private bool playing = false;
    /// <summary>
    /// Consecutive quiet frames while recording; 30 in a row end the capture, and any louder frame
    /// resets the count.
    /// </summary>
    private int loopWithoutRecord;
    /// <summary>
    /// Index in the microphone buffer up to which samples have been copied into data.
    /// </summary>
    private int posSamplesToPlay;
    private float timeToStartRecord;

    // Play back
    private int posLastSample;
    /// <summary>
    /// Playback position reached by the previous loudness check, so each check covers only newly
    /// played samples.
    /// </summary>
    private int lastSampleLips;
    private float nextAnimation;
    private float endTimeToTalking;

    // Config
    /// <summary>
    /// Sensitivity mic setting
    /// </summary>
    [SerializeField]
    private int dbMute = -7;

    /// <summary>
    /// Time to start listening again after playing the audio
    /// </summary>
    [SerializeField]
    private float timeToListenAgain = 1f;

    /// <summary>
    /// Initial time to start listening after starting the service
    /// </summary>
    [SerializeField]
    private float initialTimeToListen = 2f;

    /// <summary>
    /// Time between each event for a listener
    /// </summary>
    [SerializeField]
    private float timeBetweenEvents = 0.02f;

    /// <summary>
    /// Maximum time to stop after stop recording
    /// </summary>
    [SerializeField]
    private float maxTimeTalking = 30f;

    /// <summary>
    /// Microphone frequency
    /// </summary>
    [SerializeField]
    private int frequency = 44100;

    /// <summary>
    /// The maximum loop counter to stop the recording
    /// </summary>
    private int maxLoopWithoutRecord = 30;

    /// <summary>
    /// List of sample
    /// </summary>
    private List<float> data = new List<float>();

    /// <summary>
    /// Flag to indicate if the service is ready to record again
    /// </summary>
    private bool readyToRecord = true;

	private void Awake()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        // Starts the default device recording into a looping one-second clip, so it holds
        // frequency samples per channel, 44100 at the default rate, and new audio overwrites the
        // oldest.
        audioClip = Microphone.Start(null, true, 1, this.frequency);
        // Sized to the whole clip, so each GetData call copies the entire last second of audio.
        samplesToTest = new float[audioClip.samples * audioClip.channels];
        this.currentServiceStatus = ServiceStatus.NotStarted;
    }

    public ServiceStatus currentServiceStatus { get; private set; }

    /// <summary>
    /// Starts the service
    /// </summary>
    public void StartService()
    {
        if (this.currentServiceStatus == ServiceStatus.NotStarted)
        {
            // Sets when Update may restore readyToRecord; since readyToRecord begins true, this
            // delay only matters once a playback has cleared it.
            this.timeToStartRecord = Time.time + this.initialTimeToListen;
            this.currentServiceStatus = ServiceStatus.Started;
        }
    }

    /// <summary>
    /// Pauses the service
    /// </summary>
    public void PauseService()
    {
        if (this.currentServiceStatus == ServiceStatus.Started)
        {
            this.currentServiceStatus = ServiceStatus.Paused;

            // Playback is cut without raising OnEndTalkingEvent, since Update does nothing while
            // paused and ResumeService clears the playing flag.
            if (this.audioSource.isPlaying)
                this.audioSource.Stop();
        }
    }

    /// <summary>
    /// Resume the paused service
    /// </summary>
    public void ResumeService()
    {
        if (this.currentServiceStatus == ServiceStatus.Paused)
        {
            // Abandons any capture or playback interrupted by the pause; samples left in data are
            // cleared when the next capture starts.
            this.record = false;
            this.playing = false;
            this.loopWithoutRecord = 0;
            this.posSamplesToPlay = 0;
            this.posLastSample = 0;
            this.endTimeToTalking = 0;
            this.timeToStartRecord = Time.time + this.initialTimeToListen;

            this.currentServiceStatus = ServiceStatus.Started;
        }
    }

    /// <summary>
    /// Stops the service
    /// </summary>
    public void StopService()
    {
        if (this.currentServiceStatus == ServiceStatus.Started || this.currentServiceStatus == ServiceStatus.Paused)
        {
            this.currentServiceStatus = ServiceStatus.Stopped;

            Microphone.End(null);

            if (this.audioSource.isPlaying)
                this.audioSource.Stop();
        }
    }

    private void Update()
    {
        if (this.currentServiceStatus == ServiceStatus.Started)
        {
            // The write position is read before the buffer is copied, so RecordSound only copies
            // up to samples present in samplesToTest.
            this.posLastSample = Microphone.GetPosition(null);
            this.audioClip.GetData(this.samplesToTest, 0);

            // Listen runs first: on the frame a capture starts it sets record and resets
            // posSamplesToPlay, so RecordSound copies from index 0 to the write position in that
            // same frame.
            Listen();

            if (this.record)
                RecordSound();

            // Loudness events are throttled to one per timeBetweenEvents, 0.02 s by default, so at
            // most about 50 per second.
            if (this.audioSource.isPlaying && this.nextAnimation <= Time.time)
            {
                this.nextAnimation = Time.time + this.timeBetweenEvents;
                CheckSamplesToLips();
            }

            if (!this.audioSource.isPlaying)
            {
                if (this.playing)
                {
                    if (OnEndTalkingEvent != null)
                        OnEndTalkingEvent();
                    // Listening is re-armed timeToListenAgain seconds after playback ends;
                    // readyToRecord turns true on a later frame once that time passes.
                    this.timeToStartRecord = Time.time + this.timeToListenAgain;
                    this.playing = false;
                }

                if (Time.time > this.timeToStartRecord)
                    this.readyToRecord = true;
            }
        }
    }

    private void RecordSound()
    {
        int max = this.samplesToTest.Length;

        // The write position moved backwards, so the looping buffer wrapped: copy the tail, then
        // continue from 0. E.g. with 44100 samples, 44000 then 300 copies 44000-44099 and 0-299.
        if (this.posSamplesToPlay > this.posLastSample)
        {
            CopySamples(this.posSamplesToPlay, max);
            this.posSamplesToPlay = 0;
        }

        CopySamples(this.posSamplesToPlay, this.posLastSample);
        this.posSamplesToPlay = this.posLastSample;
    }

    private void CopySamples(int ini, int max)
    {
        for (int i = ini; i < max; i++)
            this.data.Add(this.samplesToTest[i]);
    }

    private void CheckSamplesToLips()
    {
        const float REFVALUE = 0.1f;

        // timeSamples is the playback position in the clip built from data, so indices into data
        // line up with the samples already played.
        int max = this.audioSource.timeSamples;
        float totalSum = 0;
        for(int i = this.lastSampleLips; i < max; i++)
        {
            totalSum += Mathf.Pow(this.data[i], 2);
        }

        int totalSamples = max - lastSampleLips;

        float rms = Mathf.Sqrt(totalSum / totalSamples);

        // Decibels relative to an amplitude of 0.1: an RMS of 0.1 gives 0 dB and 0.05 gives about
        // -6 dB.
        float dB = 20 * Mathf.Log10(rms / REFVALUE);

        if (dB > this.dbMute)
        {
            if (OnTalkingEvent != null)
            {
                // Shifts the value so the mute level maps to 0, e.g. -3 dB with dbMute -7 is
                // reported as 4.
                float reducedDb = dB + Mathf.Abs(this.dbMute);
                OnTalkingEvent(reducedDb);
            }
        }
        else
        {
            if (OnMuteLevelTalkingEvent != null)
                OnMuteLevelTalkingEvent(0f);
        }

        this.lastSampleLips = max;
    }

    private void Listen()
    {
        if (this.readyToRecord)
        {
            float dB = DetectVoice();
            if (!this.record)
            {
                // Starts a capture once the last second reaches dbMute, e.g. an RMS of 0.05 gives
                // about -6 dB, which passes the default -7.
                if (dB >= this.dbMute)
                {
                    this.endTimeToTalking = Time.time + this.maxTimeTalking;
                    this.data.Clear();
                    if (OnStartListeningEvent != null)
                        OnStartListeningEvent();
                    this.posSamplesToPlay = 0;
                    this.record = true;
                }
            }
            else
            {
                // Stopping needs 2 dB more quiet than starting, below -9 dB by default, so levels
                // hovering at the threshold do not end the capture.
                if (dB < this.dbMute - 2)
                {
                    this.loopWithoutRecord++;
                    if (this.loopWithoutRecord >= this.maxLoopWithoutRecord)
                    {
                        this.endTimeToTalking = 0;
                        this.record = false;
                        this.playing = true;
                        this.readyToRecord = false;
                        this.loopWithoutRecord = 0;

                        if (OnStartTalkingEvent != null)
                            OnStartTalkingEvent();

                        // Flushes samples written since the last copy, because record is now false
                        // and Update will skip its own RecordSound call.
                        RecordSound();

                        // Builds a single-channel clip of exactly the captured samples at the
                        // microphone rate, so playback length equals capture length.
                        this.audioSource.clip = AudioClip.Create(string.Empty, this.data.Count, 1, this.frequency, false);
                        this.audioSource.clip.SetData(this.data.ToArray(), 0);

                        this.lastSampleLips = 0;
                        this.audioSource.Play();
                    }
                    
                }
                else
                {
                    this.loopWithoutRecord = 0;
                }
            }
        }
    }

    private float DetectVoice()
    {
        const float REFVALUE = 0.1f;

        // After the capture deadline passes, reports three dB below dbMute, under the stop level,
        // instead of measuring; a deadline of 0 means no capture is being timed.
        if (Time.time >= this.endTimeToTalking && this.endTimeToTalking != 0)
        {
            return this.dbMute - 3;
        }

        float totalSum = 0;
        for (int i = 0; i < this.samplesToTest.Length; i++)
        {
            totalSum += Mathf.Pow(this.samplesToTest[i], 2);
        }

        float rms = Mathf.Sqrt(totalSum / this.samplesToTest.Length);

        float dB = 20 * Mathf.Log10(rms / REFVALUE);

        return dB;
    }
}
