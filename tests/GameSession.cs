// Runs the game from the README's start command (the example program) with typed input, in its own save,
// Facebook and cloud folders, and hands back what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

public sealed class GameSession : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "birds-test-" + Guid.NewGuid().ToString("N"));
    public string SaveDir => Path.Combine(Dir, "save");
    public string CloudDir => Path.Combine(Dir, "cloud");
    public string FacebookFile => Path.Combine(Dir, "facebook.json");

    /// <summary>More settings for the runs (NTP_SERVER...).</summary>
    public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

    public GameSession()
    {
        Directory.CreateDirectory(SaveDir);
        Directory.CreateDirectory(CloudDir);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "facebook.json"), FacebookFile);
    }

    /// <summary>Starts the game, types the commands (one a line) and returns all it printed.</summary>
    public string Run(string commands, string saveDir = null)
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = Dir,
        };
        psi.Environment["GAME_SAVE_DIR"] = saveDir ?? SaveDir;
        psi.Environment["COGNITO_CLOUD_DIR"] = CloudDir;
        psi.Environment["FB_STANDIN_FILE"] = FacebookFile;
        foreach (var pair in Env) psi.Environment[pair.Key] = pair.Value;
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        var outp = p.StandardOutput.ReadToEndAsync();
        // A line "#sleep MS" (a comment to the game) lets real time pass before the next commands.
        foreach (var line in commands.Replace("\r", "").Split('\n'))
        {
            if (line.StartsWith("#sleep ")) { p.StandardInput.Flush(); System.Threading.Thread.Sleep(int.Parse(line.Substring(7))); }
            p.StandardInput.Write(line + "\n");
        }
        p.StandardInput.Close();
        if (!p.WaitForExit(120000)) { p.Kill(true); throw new TimeoutException(outp.Result); }
        return outp.Result + err.Result;
    }

    /// <summary>The nth printout of `show name` (its header line and field lines), or "" if none.</summary>
    public static string Block(string output, string name, int nth = 0)
    {
        var lines = output.Replace("\r", "").Split('\n');
        var head = new Regex(@"^(\S*/)?" + Regex.Escape(name) + @" \((in)?active\)");
        for (int i = 0, seen = 0; i < lines.Length; i++)
            if (head.IsMatch(lines[i]) && seen++ == nth)
            {
                string block = lines[i];
                while (++i < lines.Length && lines[i].StartsWith("  ")) block += "\n" + lines[i];
                return block;
            }
        return "";
    }

    /// <summary>The text of the nth `show name` of a label.</summary>
    public static string Text(string output, string name, int nth = 0) =>
        Regex.Match(Block(output, name, nth), "Text: text=\"(.*)\"").Groups[1].Value;

    public void Dispose()
    {
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
