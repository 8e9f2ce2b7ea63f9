/*
 * Stand-in for Unity's audio (UnityEngine): AudioClip, AudioSource as the device's speaker and
 * Microphone as its microphone. The speaker prints each sound it starts, with its length, and
 * plays in simulated time. The microphone fills a looping clip as time passes with what the host
 * hands it (converted to the clip's rate), else silence.
 */
using System;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => samples / (float)frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            Microphone.Fill(this);
            Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        /// <summary>Reads a PCM WAV file (8, 16 or 32 bit integers, or 32 bit floats); null if it is none.</summary>
        public static AudioClip FromWav(string name, byte[] wav)
        {
            if (wav.Length < 12 || Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || Encoding.ASCII.GetString(wav, 8, 4) != "WAVE") return null;
            int channels = 1, rate = 44100, bits = 16, format = 1;
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4) + (BitConverter.ToInt32(wav, at + 4) & 1))
            {
                string id = Encoding.ASCII.GetString(wav, at, 4);
                int size = Math.Min(BitConverter.ToInt32(wav, at + 4), wav.Length - at - 8);
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(wav, at + 8);
                    channels = BitConverter.ToInt16(wav, at + 10);
                    rate = BitConverter.ToInt32(wav, at + 12);
                    bits = BitConverter.ToInt16(wav, at + 22);
                }
                else if (id == "data")
                {
                    int width = bits / 8, count = size / width;
                    float[] samples = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        int p = at + 8 + i * width;
                        samples[i] = format == 3 ? BitConverter.ToSingle(wav, p)
                            : bits == 8 ? (wav[p] - 128) / 128f
                            : bits == 16 ? BitConverter.ToInt16(wav, p) / 32768f
                            : BitConverter.ToInt32(wav, p) / 2147483648f;
                    }
                    AudioClip clip = Create(name, count / channels, channels, rate, false);
                    clip.SetData(samples, 0);
                    return clip;
                }
            }
            return null;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        private bool playing;
        private double startedAt;

        private double Played => (Engine.time - startedAt) * pitch;

        public bool isPlaying => playing && clip != null && (loop || Played < clip.length);

        public int timeSamples => clip == null ? 0 : (int)(Played * clip.frequency) % clip.samples;

        /// <summary>
        /// This stub prints the clip's name and length, which Unity does not. Its position follows
        /// Engine.time rather than real playback.
        /// </summary>
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Engine.time;
            Console.WriteLine($"speaker: '{clip.name}' {clip.length:0.00} s" + (loop ? ", looping" : ""));
        }

        public void Stop() => playing = false;
    }

    public static class Microphone
    {
        private static AudioClip recording;
        private static double startedAt, heardAt;
        private static long written;
        private static AudioClip heard;
        private static float[] heardAtRate;

        /// <summary>
        /// The device name is ignored, and so is loop: the clip is always refilled from its start
        /// once full. In Unity, a recording started with loop false stops when the clip is full.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            startedAt = Engine.time;
            written = 0;
            heardAtRate = null;
            return recording;
        }

        public static void End(string deviceName) => recording = null;

        public static int GetPosition(string deviceName)
        {
            if (recording == null) return 0;
            Fill(recording);
            return (int)(written % recording.samples);
        }

        /// <summary>Host: the device hears this sound from now on.</summary>
        public static void Hear(AudioClip sound)
        {
            heard = sound;
            heardAt = Engine.time;
            heardAtRate = null;
        }

        internal static void Reset()
        {
            recording = heard = null;
            heardAtRate = null;
        }

        /// <summary>Writes what the device heard up to now into the looping recording clip.</summary>
        internal static void Fill(AudioClip clip)
        {
            if (clip != recording) return;
            if (heard != null && heardAtRate == null) heardAtRate = Convert(heard, clip.frequency);
            long now = (long)Math.Round((Engine.time - startedAt) * clip.frequency);
            long offset = (long)Math.Round((heardAt - startedAt) * clip.frequency);
            for (; written < now; written++)
            {
                long i = written - offset;
                clip.data[written % clip.samples] = heardAtRate != null && i >= 0 && i < heardAtRate.Length ? heardAtRate[i] : 0f;
            }
        }

        /// <summary>Mixes to one channel and converts to the given rate by linear interpolation.</summary>
        private static float[] Convert(AudioClip sound, int frequency)
        {
            float[] mono = new float[sound.samples];
            for (int i = 0; i < sound.data.Length; i++) mono[i / sound.channels] += sound.data[i] / sound.channels;
            if (sound.frequency == frequency) return mono;
            float[] result = new float[(int)((long)mono.Length * frequency / sound.frequency)];
            for (int i = 0; i < result.Length; i++)
            {
                double at = i * (double)sound.frequency / frequency;
                int j = (int)at;
                float next = j + 1 < mono.Length ? mono[j + 1] : 0f;
                result[i] = (float)(mono[j] + (next - mono[j]) * (at - j));
            }
            return result;
        }
    }
}
