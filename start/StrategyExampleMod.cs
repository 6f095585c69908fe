// A small mod for the strategy game, written as a player would install it: Mods/book.zip with
// manifest.json naming one character and one banter (ModAssetSchema.cs), a PNG and a 16-bit PCM WAV.
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

public static class StrategyExampleMod
{
    public const string ModId = "book";
    public const string DisplayName = "Book of Heroes";
    public const string HeroName = "The Bookbinder";

    /// <summary>
    /// The manifest lists characters/hero.json and banters/greeting.json, and Install writes
    /// entries with exactly these names, so a path changed here must also be changed in Install.
    /// </summary>
    const string Manifest = @"{ ""modId"": ""book"", ""displayName"": ""Book of Heroes"", ""version"": ""1.0"", ""author"": ""The binders"",
  ""description"": ""A hero bound in leather."", ""manifestVersion"": 1, ""gameVersion"": { ""min"": ""0.5"", ""max"": ""0.6.0"" },
  ""characters"": [ ""characters/hero.json"" ], ""banters"": [ ""banters/greeting.json"" ] }";

    /// <summary>
    /// Both sprite fields and the ability's squareIcon point at the one art/hero.png entry, and the
    /// audio line points at audio/hello.wav; all of these paths must match entry names written in
    /// Install.
    /// </summary>
    const string Hero = @"{ ""characterId"": ""hero"", ""name"": { ""en"": ""The Bookbinder"", ""ru"": ""Переплётчик"" },
  ""lore"": { ""en"": ""Binds what was torn."" },
  ""sprites"": { ""fullBodyMainArtwork"": ""art/hero.png"", ""squareIcon"": ""art/hero.png"" },
  ""stats"": { ""maxDefensePoints"": 4, ""maxHealthPoints"": 2, ""goldCostPerDefensePointRestore"": 3 },
  ""audio"": { ""universal"": [ { ""audio"": { ""en"": [ ""audio/hello.wav"" ] }, ""subtitle"": { ""en"": ""Hello there"", ""ru"": ""Привет"" } } ] },
  ""appearanceEvent"": { ""mode"": ""StartingCountry"", ""startingCountry"": ""TheShadowLands"" },
  ""abilities"": [ { ""abilityId"": ""page_cut"", ""type"": ""DamageDefenseSingleEnemy"", ""name"": { ""en"": ""Page cut"" },
    ""description"": { ""en"": ""Cuts for {damage}"" }, ""actionPoints"": 1, ""amount"": 2, ""squareIcon"": ""art/hero.png"" } ] }";

    /// <summary>
    /// Each speaker must be an id named in teamOne or teamTwo: "hero" is the characterId in Hero.
    /// </summary>
    const string Banter = @"{ ""banterId"": ""greeting"", ""teamOne"": [ ""hero"" ], ""teamTwo"": [ ""core.character.conqueror"" ],
  ""lines"": [ { ""speaker"": ""hero"", ""subtitle"": { ""en"": ""Well met."" } }, { ""speaker"": ""core.character.conqueror"", ""subtitle"": { ""en"": ""Kneel."" } } ] }";

    // Writes Mods/book.zip unless it is there.
    public static string Install(string modsFolder)
    {
        Directory.CreateDirectory(modsFolder);
        string path = Path.Combine(modsFolder, ModId + ".zip");
        // An existing zip is returned untouched, so edits to the constants above never reach a zip
        // that was installed earlier until that file is deleted.
        if (File.Exists(path)) return path;
        // Disposing the archive finishes the zip file, so the path is returned only after the
        // using block has closed.
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            Entry(zip, "manifest.json", Encoding.UTF8.GetBytes(Manifest));
            Entry(zip, "characters/hero.json", Encoding.UTF8.GetBytes(Hero));
            Entry(zip, "banters/greeting.json", Encoding.UTF8.GetBytes(Banter));
            // The art is a blank 4x4 texture encoded as a PNG.
            Texture2D art = new Texture2D(4, 4);
            Entry(zip, "art/hero.png", art.EncodeToPNG());
            Entry(zip, "audio/hello.wav", Wav(8000, 4000));
        }
        return path;
    }

    static void Entry(ZipArchive zip, string name, byte[] bytes)
    {
        // In Create mode, entries are written one after another, so each entry stream is closed
        // here before the next CreateEntry call.
        using (Stream s = zip.CreateEntry(name).Open()) s.Write(bytes, 0, bytes.Length);
    }

    // Mono 16-bit PCM silence: frames at rate.
    static byte[] Wav(int rate, int frames)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        // RIFF size is 36 + data bytes: 4 for "WAVE", 24 for the fmt chunk with its header, and 8
        // for the data header. For Wav(8000, 4000) there are 8000 data bytes (half a second), a
        // size of 8036, and a file of 8044 bytes.
        w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + frames * 2); w.Write(Encoding.ASCII.GetBytes("WAVE"));
        // The fmt chunk holds 16 bytes: format 1 (PCM), 1 channel, the sample rate, a byte rate of
        // rate*2, a block align of 2 and 16 bits per sample. For mono 16-bit audio, every frame is
        // 2 bytes.
        w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("data")); w.Write(frames * 2); w.Write(new byte[frames * 2]);
        w.Flush();
        return m.ToArray();
    }
}
