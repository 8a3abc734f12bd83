using System;
using System.IO;

/// <summary>
/// DataBuilder DATA_DIR STREAMING_ASSETS_DIR: writes OriginalFile/config.bt from
/// DATA_DIR/config/*.tsv, OriginalFile/forbiddenword.bt from DATA_DIR/forbiddenword.txt,
/// OriginalFile/language/LANG.bt from each DATA_DIR/language/LANG.tsv, OriginalFile/MapDsc/NAME.gd
/// from each room's level file DATA_DIR/maps/NAME.json, OriginalFile/Atlas/NAME.at from each
/// DATA_DIR/atlas/NAME.json, and OriginalFile/_bundle_info.bt
/// with a HASH.ab per bundle from DATA_DIR/bundles.txt, holding the asset's description from
/// DATA_DIR/assets/PATH.txt or nothing (a blank placeholder). A file whose bytes would
/// not change is left alone.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: DataBuilder DATA_DIR STREAMING_ASSETS_DIR");
            return 2;
        }
        string dataDir = args[0];
        string outDir = Path.Combine(args[1], "OriginalFile");
        try
        {
            Save(Path.Combine(outDir, "config.bt"), DataFiles.BuildConfig(Path.Combine(dataDir, "config")));
            Save(Path.Combine(outDir, "forbiddenword.bt"), DataFiles.BuildForbiddenWords(File.ReadAllLines(Path.Combine(dataDir, "forbiddenword.txt"))));
            foreach (string file in Directory.GetFiles(Path.Combine(dataDir, "language"), "*.tsv"))
            {
                string lang = Path.GetFileNameWithoutExtension(file);
                Save(Path.Combine(outDir, "language", lang + ".bt"), DataFiles.BuildLanguage(File.ReadAllText(file), file));
            }
            foreach (string file in Directory.GetFiles(Path.Combine(dataDir, "atlas"), "*.json"))
            {
                Save(Path.Combine(outDir, "Atlas", Path.GetFileNameWithoutExtension(file) + ".at"), AtlasFiles.BuildAtlas(File.ReadAllText(file), file));
            }
            foreach (string file in Directory.GetFiles(Path.Combine(dataDir, "maps"), "*.json"))
            {
                Save(Path.Combine(outDir, "MapDsc", Path.GetFileNameWithoutExtension(file) + ".gd"), DataFiles.BuildLevel(File.ReadAllText(file), file));
            }
            string[] bundles = DataFiles.BundlePaths(File.ReadAllLines(Path.Combine(dataDir, "bundles.txt")));
            Save(Path.Combine(outDir, "_bundle_info.bt"), DataFiles.BuildBundleInfo(bundles));
            foreach (string bundle in bundles)
            {
                // A bundle holds its asset's description (DATA_DIR/assets/PATH.txt) where there is one.
                string description = Path.Combine(dataDir, "assets", bundle.Substring("Assets/Resources/".Length) + ".txt");
                Save(Path.Combine(outDir, UnityEngine.Hash128.Compute(bundle) + ".ab"), File.Exists(description) ? File.ReadAllBytes(description) : new byte[0]);
            }
        }
        catch (InvalidDataException e)
        {
            Console.Error.WriteLine("DataBuilder: " + e.Message);
            return 1;
        }
        return 0;
    }

    static void Save(string path, byte[] bytes)
    {
        if (File.Exists(path) && ((ReadOnlySpan<byte>)File.ReadAllBytes(path)).SequenceEqual(bytes))
        {
            return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }
}
