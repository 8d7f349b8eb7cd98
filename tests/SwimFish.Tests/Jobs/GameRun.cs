/*
 * Runs the built game as its own process through dotnet. Environment variables point it at a
 * server on localhost, a screen file in a fresh temp folder, and a prefs file. Lines go to it over
 * standard input, and an asynchronous reader gathers its output lines under a lock and answers
 * each ticket request as it appears. Tests then poll the screen file or the gathered log with
 * WaitScreen and WaitLog. On timeout these fail with the screen and the last 40 log lines. Dispose
 * kills the process tree if it is still running and deletes the folder, so each run must be
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

// Boots the game through its own start, as its own process, and speaks to it as the DY platform does:
// sign-in, a ticket for each GetTicket, controller 1 connected, then the commands a test sends.
public sealed class GameRun : IDisposable
{
    readonly Process Game;
    readonly List<string> Output = new List<string>();
    /// <summary>
    /// The folder name is unique for each run, so screen files and default prefs from different
    /// runs never mix.
    /// </summary>
    readonly string Dir = Path.Combine(Path.GetTempPath(), "swimfish-" + Guid.NewGuid().ToString("N"));

    // prefsFile: a PlayerPrefs file that outlives this run (settings kept across two boots); else one in the run's folder
    public GameRun(long userID, string prefs = null, string prefsFile = null)
    {
        Directory.CreateDirectory(Dir);
        prefsFile = prefsFile ?? Path.Combine(Dir, "prefs.txt");
        if (prefs != null) File.WriteAllText(prefsFile, prefs);
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "SwimFish.dll") + "\"");
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.UseShellExecute = false;
        // UTF-8 without a byte order mark, so the first line sent is not prefixed by one.
        info.StandardInputEncoding = new UTF8Encoding(false);
        info.StandardOutputEncoding = Encoding.UTF8;
        info.Environment["SWIMFISH_SERVER"] = "127.0.0.1";
        info.Environment["SWIMFISH_SCREEN"] = Path.Combine(Dir, "screen.txt");
        info.Environment["SWIMFISH_PREFS"] = prefsFile;
        Game = new Process { StartInfo = info };
        Game.OutputDataReceived += (s, e) =>
        {
            if (e.Data == null) return;
            lock (Output) Output.Add(e.Data);
            // This handler runs on the output reader's thread. Send locks Game, so this reply
            // cannot interleave with a line a test is sending at the same time.
            if (e.Data.Contains("FIFO>0,GetTicket")) Send("Ticket=" + Guid.NewGuid().ToString("N"));
        };
        Game.Start();
        Game.BeginOutputReadLine();
        // The sign-in lines are queued right after start, before the test gets the run.
        Send("UserID=" + userID);
        Send("UserDYID=" + userID);
        Send("Status=1,Connect");
    }

    public void Send(string line)
    {
        lock (Game)
        {
            // Writing fails with an IOException once the game has exited and closed its input.
            // That is ignored, so tests that end the program can still send or dispose.
            try { Game.StandardInput.WriteLine(line); Game.StandardInput.Flush(); } catch (IOException) { }
        }
    }

    // A controller command, then the pause a person leaves before the next one.
    public void Cmd(string command, int device = 1)
    {
        Send("Cmd=" + device + "," + command);
        // Each command is followed by a 700 ms pause before the next step.
        Thread.Sleep(700);
    }

    public string Screen()
    {
        // Until the game writes the screen file, reading it throws, and an empty string is
        // returned so waits keep polling.
        try { return File.ReadAllText(Path.Combine(Dir, "screen.txt")); } catch (IOException) { return string.Empty; }
    }

    public string Log()
    {
        lock (Output) return string.Join("\n", Output);
    }

    public void WaitScreen(string text, int seconds = 30)
    {
        Wait(() => Screen().Contains(text), seconds, "screen to show " + text);
    }

    public void WaitLog(string text, int seconds = 30)
    {
        Wait(() => Log().Contains(text), seconds, "log to show " + text);
    }

    public bool Exited(int seconds)
    {
        return Game.WaitForExit(seconds * 1000);
    }

    void Wait(Func<bool> done, int seconds, string what)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            // The assert fails only after the time limit has passed. Its message carries the
            // screen and the log tail for that moment.
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "waited for the " + what + "\n--- screen ---\n" + Screen() + "\n--- log tail ---\n" + Tail());
            Thread.Sleep(100);
        }
        // After the condition is met, the game gets another 400 ms before the next step reads or
        // sends anything.
        Thread.Sleep(400);
    }

    string Tail()
    {
        lock (Output) return string.Join("\n", Output.GetRange(Math.Max(0, Output.Count - 40), Math.Min(40, Output.Count)));
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, not only the dotnet host.
        if (!Game.HasExited) Game.Kill(true);
        Game.WaitForExit();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
