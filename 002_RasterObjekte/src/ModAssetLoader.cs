/*
 * Turns raw mod asset bytes into Unity runtime objects: image bytes become a Sprite with a
 * centered pivot, and 16-bit PCM WAV bytes become an AudioClip by walking the RIFF chunks by hand.
 * LoadLocalizedWavClips fetches every path of a localized asset path through the caller's reader
 * delegate, decodes each with LoadWavClip and tags each clip that loads with its locale code.
 * Rejected input mostly yields null, and some WAV rejections also log a warning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ModAssetLoader
{
    public static Sprite LoadSprite(string name, byte[] bytes, float pixelsPerUnit = 100f)
    {
        // Null or empty input returns before any texture is allocated.
        if (bytes == null || bytes.Length == 0) return null;

        // The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded image,
        // and the false flag means no mipmaps.
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        if (!ImageConversion.LoadImage(texture, bytes))
        {
            // A texture that failed to decode is destroyed so it is not left behind.
            UnityEngine.Object.Destroy(texture);
            return null;
        }

        texture.name = name;
        // The rect covers the whole texture and the pivot is its center; at the default 100 pixels
        // per unit, a 200-pixel-wide image is 2 world units wide.
        return Sprite.Create(
            texture,
            new Rect(0f, 0f, texture.width, texture.height),
            new Vector2(0.5f, 0.5f),
            pixelsPerUnit);
    }

    public static AudioClip LoadWavClip(string name, byte[] bytes)
    {
        // 44 bytes is the smallest canonical WAV: a 12-byte RIFF header, a 24-byte fmt chunk and
        // an 8-byte data chunk header.
        if (bytes == null || bytes.Length < 44) return null;

        using (MemoryStream stream = new MemoryStream(bytes))
        using (BinaryReader reader = new BinaryReader(stream))
        {
            string riff = new string(reader.ReadChars(4));
            if (riff != "RIFF")
            {
                Debug.LogWarning("Mod audio " + name + " is not a WAV RIFF file. Only PCM WAV is supported in this first mod slice.");
                return null;
            }

            // The RIFF size field is skipped; the chunk loop is bounded by the stream length
            // instead.
            reader.ReadInt32();
            string wave = new string(reader.ReadChars(4));
            if (wave != "WAVE") return null;

            int channels = 0;
            int sampleRate = 0;
            int bitsPerSample = 0;
            ushort formatTag = 0;
            byte[] data = null;

            // Each chunk header is a 4-byte id and a 4-byte little-endian size; chunks other than
            // fmt and data are skipped.
            while (stream.Position + 8 <= stream.Length)
            {
                string chunkId = new string(reader.ReadChars(4));
                int chunkSize = reader.ReadInt32();
                long nextChunk = stream.Position + chunkSize;

                if (chunkId == "fmt ")
                {
                    // Byte rate and block align are read and discarded, and any extra fmt bytes
                    // are passed over by the jump to nextChunk.
                    formatTag = reader.ReadUInt16();
                    channels = reader.ReadUInt16();
                    sampleRate = reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadUInt16();
                    bitsPerSample = reader.ReadUInt16();
                }
                else if (chunkId == "data")
                {
                    // If the size claims more than remains, ReadBytes returns only the bytes that
                    // are left.
                    data = reader.ReadBytes(chunkSize);
                }

                // RIFF pads odd-sized chunks to an even length, so a chunk of size 7 whose body
                // starts at position 20 is followed by the next header at 28; clamping to the
                // length ends the loop on a short file.
                stream.Position = Math.Min(nextChunk + (chunkSize % 2), stream.Length);
            }

            // Both a fmt chunk with usable values and a data chunk must have been found.
            if (data == null || channels <= 0 || sampleRate <= 0) return null;
            if (formatTag != 1 || bitsPerSample != 16)
            {
                Debug.LogWarning($"Mod audio {name} uses WAV format {formatTag}/{bitsPerSample}-bit. Only 16-bit PCM WAV is supported in this first mod slice.");
                return null;
            }

            // Two bytes per sample, interleaved across channels; dividing by 32768 maps
            // -32768..32767 to -1..just under 1.
            float[] samples = new float[data.Length / 2];
            for (int i = 0; i < samples.Length; i++)
            {
                short sample = BitConverter.ToInt16(data, i * 2);
                samples[i] = sample / 32768f;
            }

            // Clip length is in frames: 88200 stereo samples give 44100 frames, one second at
            // 44100 Hz.
            AudioClip clip = AudioClip.Create(name, samples.Length / channels, channels, sampleRate, false);
            clip.SetData(samples, 0);
            return clip;
        }
    }

    public static List<RuntimeLocalizedAudioClip> LoadLocalizedWavClips(string name, ModLocalizedAssetPath localizedAssetPath, Func<string, byte[]> readAsset)
    {
        List<RuntimeLocalizedAudioClip> clips = new List<RuntimeLocalizedAudioClip>();
        // Null inputs give an empty list, never null.
        if (localizedAssetPath == null || readAsset == null) return clips;

        foreach (KeyValuePair<string, List<string>> localizedPath in localizedAssetPath.ToPathListDictionary())
        {
            string localeCode = localizedPath.Key;
            for (int i = 0; i < localizedPath.Value.Count; i++)
            {
                string path = localizedPath.Value[i];
                byte[] bytes = readAsset(path);
                // Names combine base name, locale and index, such as "hero-ru-1"; a path that
                // fails to decode is skipped silently, so the list can be shorter than the path
                // count.
                AudioClip clip = LoadWavClip($"{name}-{localeCode}-{i}", bytes);
                if (clip != null)
                {
                    clips.Add(new RuntimeLocalizedAudioClip(localeCode, clip));
                }
            }
        }

        return clips;
    }
}
