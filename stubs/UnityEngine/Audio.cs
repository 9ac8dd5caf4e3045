// Stand-in for Unity's audio (UnityEngine is not available here): PCM WAV clips, sources that keep time and give a spectrum, a mixer that keeps values.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioClip : Object
    {
        internal float[] data = new float[0];   // mono samples in -1..1
        int _frequency = 44100, _channels = 1;

        public int frequency { get { return _frequency; } }
        public int channels { get { return _channels; } }
        public int samples { get { return data.Length; } }
        public float length { get { return _frequency > 0 ? data.Length / (float)_frequency : 0f; } }

        // Host/tests: a mono clip from samples in -1..1.
        public static AudioClip Create(string name, float[] data, int frequency)
        {
            // Unity's AudioClip.Create takes a sample count, channel count, frequency and stream
            // flag and gives an empty clip; this one takes the samples themselves and always makes
            // a one-channel clip.
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.data = data != null ? (float[])data.Clone() : new float[0];
            clip._frequency = frequency;
            return clip;
        }

        // RIFF/WAVE, PCM 8-bit unsigned or 16-bit signed, any channel count (mixed to mono); unknown chunks skipped.
        // Logs an error and returns null when the file is not such a WAV.
        public static AudioClip LoadWav(string file)
        {
            // Unity's AudioClip has no method that reads a sound file.
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 12 || Tag(b, 0) != "RIFF" || Tag(b, 8) != "WAVE")
            {
                Debug.LogError("Not a RIFF/WAVE file: " + file);
                return null;
            }
            int format = 0, channels = 0, rate = 0, bits = 0;
            int dataStart = -1, dataLen = 0;
            int pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = Tag(b, pos);
                long size = BitConverter.ToUInt32(b, pos + 4);
                int body = pos + 8;
                long avail = b.Length - body;
                if (id == "fmt " && size >= 16 && avail >= 16)
                {
                    format = BitConverter.ToUInt16(b, body);
                    channels = BitConverter.ToUInt16(b, body + 2);
                    rate = BitConverter.ToInt32(b, body + 4);
                    bits = BitConverter.ToUInt16(b, body + 14);
                    if (format == 0xFFFE && size >= 26 && avail >= 26) format = BitConverter.ToUInt16(b, body + 24); // extensible: sub-format
                }
                else if (id == "data")
                {
                    dataStart = body;
                    dataLen = (int)Math.Min(size, avail);
                }
                pos = (int)Math.Min(b.Length, body + size + (size & 1));
            }
            if (format != 1 || (bits != 8 && bits != 16) || channels < 1 || rate <= 0 || dataStart < 0)
            {
                Debug.LogError("Unsupported WAV (PCM 8/16-bit only): " + file);
                return null;
            }
            int bytes = bits / 8, frame = bytes * channels;
            int frames = dataLen / frame;
            float[] mono = new float[frames];
            for (int f = 0; f < frames; f++)
            {
                float sum = 0f;
                int p = dataStart + f * frame;
                for (int c = 0; c < channels; c++, p += bytes)
                    sum += bits == 8 ? (b[p] - 128) / 128f : BitConverter.ToInt16(b, p) / 32768f;
                // Each frame's channels are averaged into one sample, so a stereo frame of 0.5 and
                // -0.5 gives 0, yet channels still reports the file's count; Unity keeps every
                // channel's samples.
                mono[f] = sum / channels;
            }
            AudioClip clip = new AudioClip();
            clip.name = Path.GetFileNameWithoutExtension(file);
            clip.data = mono;
            clip._frequency = rate;
            clip._channels = channels;
            return clip;
        }

        static string Tag(byte[] b, int at) { return System.Text.Encoding.ASCII.GetString(b, at, 4); }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip _clip;
        [SerializeField] float _volume = 1f;
        public AudioVelocityUpdateMode velocityUpdateMode;
        [NonSerialized] bool playing;
        [NonSerialized] float _time;

        static readonly List<AudioSource> all = new List<AudioSource>();

        public AudioSource() { all.Add(this); }

        // Assigning another clip stops the old one (Unity's documented behaviour).
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (ReferenceEquals(value, _clip)) return;
                _clip = value;
                playing = false;
                _time = 0f;
            }
        }

        public float volume { get { return _volume; } set { _volume = Math.Clamp(value, 0f, 1f); } }
        public bool isPlaying { get { return playing; } }

        // Playback position in seconds, kept within the clip.
        public float time
        {
            get { return _time; }
            set { _time = _clip != null ? Math.Clamp(value, 0f, _clip.length) : Math.Max(0f, value); }
        }

        // Plays from the current time, so it resumes after Pause; nothing without a clip.
        public void Play()
        {
            if (_clip == null) return;
            playing = true;
        }

        public void Pause() { playing = false; }

        public void Stop()
        {
            playing = false;
            _time = 0f;
        }

        // Called by Engine.Step: playing sources move on with game time; at the clip's end they stop with time 0.
        internal static void AdvanceAll(float dt)
        {
            all.RemoveAll(s => s == null || s.gameObject == null);
            foreach (AudioSource s in all)
            {
                if (!s.playing) continue;
                if (s._clip == null) { s.Stop(); continue; }
                // Playback position moves by the frame step given to AdvanceAll, not by a sound
                // device's clock as in Unity, so it always keeps pace with game time.
                s._time += dt;
                // There is no loop setting, so a source stops at the clip's end with time 0, where
                // Unity can loop.
                if (s._time >= s._clip.length) s.Stop();
            }
        }

        // Magnitude spectrum (2|X[k]|/N, scaled by volume) of the N = 2 * samples.Length clip samples from the
        // current time, window applied. Zeros when nothing plays. The clip is mono here, so channel is ignored.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length;
            if (n < 64 || n > 8192 || (n & (n - 1)) != 0)
            {
                Debug.LogError("GetSpectrumData: the length of samples must be a power of 2 from 64 to 8192");
                return;
            }
            Array.Clear(samples, 0, n);
            if (!playing || _clip == null) return;

            int N = 2 * n;
            double[] w = Window(N, window);
            double[] re = new double[N], im = new double[N];
            float[] data = _clip.data;
            long start = (long)(_time * _clip.frequency);
            for (int i = 0; i < N; i++)
            {
                long s = start + i;
                if (s >= 0 && s < data.Length) re[i] = data[s] * w[i];
            }
            Fft(re, im);
            double scale = 2.0 / N * _volume;
            for (int k = 0; k < n; k++)
                samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * scale);
        }

        static readonly Dictionary<long, double[]> windows = new Dictionary<long, double[]>();
        static readonly Dictionary<int, double[]> twiddles = new Dictionary<int, double[]>();

        static double[] Window(int N, FFTWindow type)
        {
            long key = (long)N * 16 + (int)type;
            double[] w;
            if (windows.TryGetValue(key, out w)) return w;
            w = new double[N];
            double m = N - 1;
            for (int i = 0; i < N; i++)
            {
                double a = 2 * Math.PI * i / m;
                switch (type)
                {
                    case FFTWindow.Triangle: w[i] = 1 - Math.Abs((2 * i - m) / m); break;
                    case FFTWindow.Hamming: w[i] = 0.54 - 0.46 * Math.Cos(a); break;
                    case FFTWindow.Hanning: w[i] = 0.5 - 0.5 * Math.Cos(a); break;
                    case FFTWindow.Blackman: w[i] = 0.42 - 0.5 * Math.Cos(a) + 0.08 * Math.Cos(2 * a); break;
                    case FFTWindow.BlackmanHarris:
                        w[i] = 0.35875 - 0.48829 * Math.Cos(a) + 0.14128 * Math.Cos(2 * a) - 0.01168 * Math.Cos(3 * a); break;
                    default: w[i] = 1; break;
                }
            }
            windows[key] = w;
            return w;
        }

        // In-place iterative radix-2 FFT; the length is a power of 2.
        static void Fft(double[] re, double[] im)
        {
            int N = re.Length;
            double[] tw;
            if (!twiddles.TryGetValue(N, out tw))
            {
                tw = new double[N]; // cos, -sin pairs for k < N/2
                for (int k = 0; k < N / 2; k++)
                {
                    tw[2 * k] = Math.Cos(2 * Math.PI * k / N);
                    tw[2 * k + 1] = -Math.Sin(2 * Math.PI * k / N);
                }
                twiddles[N] = tw;
            }
            for (int i = 1, j = 0; i < N; i++)
            {
                int bit = N >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            for (int len = 2; len <= N; len <<= 1)
            {
                int half = len >> 1, step = N / len;
                for (int i = 0; i < N; i += len)
                {
                    for (int k = 0; k < half; k++)
                    {
                        double wr = tw[2 * k * step], wi = tw[2 * k * step + 1];
                        int p = i + k, q = p + half;
                        double xr = re[q] * wr - im[q] * wi, xi = re[q] * wi + im[q] * wr;
                        re[q] = re[p] - xr; im[q] = im[p] - xi;
                        re[p] += xr; im[p] += xi;
                    }
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        // Keeps the exposed parameter's value.
        public bool SetFloat(string name, float value)
        {
            // Any name is accepted and true returned, and no sound changes, while Unity returns
            // false for a name the mixer does not expose.
            values[name] = value;
            return true;
        }

        // Host: whether the value was set, and its value.
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
