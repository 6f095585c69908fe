// Stand-in for UnityEngine.AudioClip: a named clip of samples with a length in seconds; the sample data is kept but never heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float[] data = new float[0];
        private int samplesValue;
        private int channelsValue = 1;
        private int frequencyValue = 44100;

        private AudioClip() { }

        /// <summary>Length in seconds: samples / frequency.</summary>
        public float length { get { return frequencyValue > 0 ? (float)samplesValue / frequencyValue : 0f; } }
        public int samples { get { return samplesValue; } }
        public int channels { get { return channelsValue; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samplesValue = lengthSamples;
            clip.channelsValue = channels;
            clip.frequencyValue = frequency;
            clip.data = new float[lengthSamples * channels];
            return clip;
        }

        /// <summary>Writes interleaved samples from the given sample frame on; false when they do not fit.</summary>
        public bool SetData(float[] samples, int offsetSamples)
        {
            if (samples == null || offsetSamples < 0) return false;
            int start = offsetSamples * channelsValue;
            if (start + samples.Length > data.Length) return false;
            System.Array.Copy(samples, 0, data, start, samples.Length);
            return true;
        }

        public bool GetData(float[] samples, int offsetSamples)
        {
            if (samples == null || offsetSamples < 0) return false;
            int start = offsetSamples * channelsValue;
            int n = System.Math.Min(samples.Length, data.Length - start);
            if (n < 0) return false;
            System.Array.Copy(data, start, samples, 0, n);
            return true;
        }
    }
}
