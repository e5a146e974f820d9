/*
 * Runs the game player as a separate dotnet process for each test, feeding it a script of typed
 * commands on standard input and keeping every line it prints. Run picks a fresh temporary prefs
 * file, which may hold saved-game JSON, and Start launches the process. Once the process exits,
 * the constructor reads that file back into a map of top-level keys. Again relaunches on the same
 * file so a test can check what carries over between starts. Saved and Board build the prefs JSON,
 * and the query helpers pick values out of the printed lines or the saved prefs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game: the player in a new process on its own prefs file, fed typed commands; what it
/// printed, and the prefs it saved on quitting.
/// </summary>
sealed class Play
{
    /// <summary>
    /// The test output directory, where Player.dll and its json files are expected; runs without a
    /// config start the player here.
    /// </summary>
    static readonly string Bin = AppContext.BaseDirectory;

    /// <summary>A saved game after the tutorial, signed in today, with no offline income.</summary>
    public static string Saved(string more = "")
    {
        // more is spliced in just before the closing brace, so it must begin with a comma, as
        // Board's result does.
        return "{\"FirstGame\":0,\"SignDay\":" + TimeUtils.GetTodayTimestamp() + ",\"IsRate\":1" + more + "}";
    }

    /// <summary>A board of five cells holding these car indices (-1 for empty).</summary>
    public static string Board(params int[] cars)
    {
        // Pads with -1 up to five cells, so Board(0, 0) gives 0|0|-1|-1|-1. Passing more than five
        // cars makes the Repeat count negative, which throws.
        var cells = cars.Concat(Enumerable.Repeat(-1, 5 - cars.Length)).ToArray();
        // Begins with a comma so it can go straight into Saved; the gift and special layers are
        // always all empty here.
        return ",\"itemIndexData\":\"" + string.Join("|", cells) + "\",\"giftItemIndexData\":\"-1|-1|-1|-1|-1\",\"specialItemIndexData\":\"-1|-1|-1|-1|-1\"";
    }

    /// <summary>
    /// Everything the player printed, split on newlines; each command is echoed as a line starting
    /// with "&gt; ".
    /// </summary>
    public readonly string[] Lines;
    public readonly string PrefsFile;
    /// <summary>
    /// Top-level keys of the prefs file as it stood after the process exited.
    /// </summary>
    readonly Dictionary<string, JsonElement> prefs;

    Play(string[] lines, string prefsFile)
    {
        Lines = lines;
        PrefsFile = prefsFile;
        using var doc = JsonDocument.Parse(File.ReadAllText(prefsFile));
        // Clone detaches each value from the document, which is disposed when the constructor
        // ends. Reading the file throws if the player never wrote it.
        prefs = doc.RootElement.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.Clone());
    }

    public static Play Run(string commands, string prefs = null, int? seed = null, string config = null)
    {
        // A unique temp name keeps runs from sharing state; with prefs null nothing is written, so
        // the player is given a path with no file yet.
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prefs.json");
        if (prefs != null) File.WriteAllText(file, prefs);
        return Start(file, commands, seed, config);
    }

    /// <summary>The same saved game, started again.</summary>
    public Play Again(string commands) { return Start(PrefsFile, commands, null, null); }

    static Play Start(string file, string commands, int? seed, string config)
    {
        string dir = Bin;
        // With a config, the player runs from a throwaway copy of its dlls and Player.*.json
        // files, with this config written under Resources beside them.
        if (config != null)
        {
            dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Resources"));
            foreach (var f in Directory.GetFiles(Bin, "*.dll").Concat(Directory.GetFiles(Bin, "Player.*.json")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            File.WriteAllText(Path.Combine(dir, "Resources", "WeldaDorAppConfig.json"), config);
        }
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = dir };
        info.ArgumentList.Add(Path.Combine(dir, "Player.dll"));
        info.ArgumentList.Add("--prefs");
        info.ArgumentList.Add(file);
        // A seed is passed only when given; Again never passes one.
        if (seed != null) { info.ArgumentList.Add("--seed"); info.ArgumentList.Add(seed.ToString()); }
        using var p = Process.Start(info);
        // Carriage returns are dropped so each command arrives as a bare line; closing stdin then
        // marks the end of the script.
        p.StandardInput.Write(commands.Replace("\r", ""));
        p.StandardInput.Close();
        // Reading all output before waiting for exit keeps a full output pipe from blocking the
        // child process.
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        var lines = output.Split('\n');
        // Any line tagged [exception] fails the test here, whatever the caller goes on to check.
        Assert.DoesNotContain(lines, l => l.StartsWith("[exception]"));
        return new Play(lines, file);
    }

    /// <summary>The last line that show printed for the object at path, or null.</summary>
    public string Line(string path)
    {
        // Matching the path exactly, or the path followed by a space, skips children (path/...)
        // and indexed siblings (path[1]); the last such line is the latest state.
        return Lines.LastOrDefault(l => l == path || l.StartsWith(path + " "));
    }

    /// <summary>The output of the n-th command line that equals command (the last one by default).</summary>
    public string[] Out(string command, int nth = -1)
    {
        // Indices of the echoed command lines. A negative nth counts from the end, so -1 is the
        // last echo and 0 the first; a command that never ran makes the index throw.
        var starts = Lines.Select((l, i) => (l, i)).Where(x => x.l == "> " + command).Select(x => x.i).ToList();
        int at = starts[nth < 0 ? starts.Count + nth : nth] + 1;
        // A command's output runs until the next echoed command.
        return Lines.Skip(at).TakeWhile(l => !l.StartsWith("> ")).ToArray();
    }

    /// <summary>Whether show output lists the object at path.</summary>
    public static bool Lists(string[] output, string path)
    {
        return output.Any(l => l == path || l.StartsWith(path + " "));
    }

    /// <summary>
    /// The quoted text attribute, up to the next double quote.
    /// </summary>
    public string Text(string path) { return Attr(Line(path), "text=\"", "\""); }

    /// <summary>
    /// The image attribute runs to the next space, or to the end of the line.
    /// </summary>
    public string Image(string path) { return Attr(Line(path), "image=", " "); }

    static string Attr(string line, string start, string end)
    {
        // A missing line fails the test; a line without the attribute yields null.
        Assert.NotNull(line);
        int i = line.IndexOf(start);
        if (i < 0) return null;
        i += start.Length;
        int j = line.IndexOf(end, i);
        return j < 0 ? line.Substring(i) : line.Substring(i, j - i);
    }

    /// <summary>
    /// A leading plus, as in "+4", is trimmed before parsing with the invariant culture.
    /// </summary>
    public double Number(string path) { return double.Parse(Text(path).TrimStart('+'), CultureInfo.InvariantCulture); }

    /// <summary>
    /// Int and Str throw KeyNotFoundException if the key was never saved.
    /// </summary>
    public int Int(string key) { return prefs[key].GetInt32(); }

    public string Str(string key) { return prefs[key].GetString(); }

    public bool Has(string key) { return prefs.ContainsKey(key); }

    /// <summary>
    /// Money is saved as a string, so it is parsed rather than read as a number.
    /// </summary>
    public double Money { get { return double.Parse(Str("Money"), CultureInfo.InvariantCulture); } }

    /// <summary>
    /// Splits a '|'-joined layer into its cell values, e.g. "0|0|-1|-1|-1" into five ints.
    /// </summary>
    public int[] Cells(string key = "itemIndexData") { return Str(key).Split('|').Select(int.Parse).ToArray(); }
}
