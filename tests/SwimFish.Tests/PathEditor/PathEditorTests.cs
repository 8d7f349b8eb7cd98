/*
 * Runs the built PathEditor.dll as a child dotnet process and drives it only through text. Lines
 * written to its standard input click named GUI elements, and the editor writes what it shows to
 * the file named in SWIMFISH_SCREEN. WaitScreen polls that file until an expected fragment
 * appears. FishAreaPositions then parses fish positions out of two snapshots taken a second apart,
 * to check that the fish stay inside their path's areas and that they move between snapshots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// The path editor through its own start, as its own process: console lines click its GUI, the screen file shows it.
public class PathEditorTests
{
    [Fact]
    public void PickedPathFillsTableAndFishSwimItsAreas()
    {
        // A GUID in the file name keeps parallel runs from sharing one screen file.
        string screen = Path.Combine(Path.GetTempPath(), "swimfish-patheditor-" + Guid.NewGuid().ToString("N") + ".txt");
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "PathEditor.dll") + "\"");
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.UseShellExecute = false;
        // UTF-8 without a byte-order mark, so the first command line reaches the editor without
        // preamble bytes in front of it.
        info.StandardInputEncoding = new UTF8Encoding(false);
        info.Environment["SWIMFISH_SCREEN"] = screen;
        Process editor = Process.Start(info);
        // Output is read asynchronously and no handler is attached, so the lines are dropped and
        // the child cannot block on a full pipe.
        editor.BeginOutputReadLine();
        try
        {
            WaitScreen(screen, "[button] FatGoldFish\n");
            editor.StandardInput.WriteLine("click FatGoldFish");
            WaitScreen(screen, "[button] FatGoldFish01\n");
            editor.StandardInput.WriteLine("click FatGoldFish01");
            WaitScreen(screen, "路徑: FatGoldFish01");
            editor.StandardInput.WriteLine("click Run");
            // Two snapshots a second apart after Run; their fish positions must differ, showing
            // the fish swim.
            Thread.Sleep(1000);
            string first = File.ReadAllText(screen);
            Thread.Sleep(1000);
            string second = File.ReadAllText(screen);

            // FatGoldFish01 (PathAreaSet): five 30x30 areas at y 90, x 0..270
            Assert.Contains("\t1\t0\t90\t30\t30\t30", second);
            // Exactly five area boxes, matching the five areas of the path: a fifth is shown and
            // no sixth.
            Assert.Contains("[box] 5\n", second);
            Assert.DoesNotContain("[box] 6\n", second);
            Match time = Regex.Match(second, @"時間： (\d+)/(\d+)");
            // The elapsed time shown must not exceed the total, and the whole screen becomes the
            // failure message.
            Assert.True(time.Success && int.Parse(time.Groups[1].Value) <= int.Parse(time.Groups[2].Value), second);
            Assert.NotEqual(FishAreaPositions(first), FishAreaPositions(second));
        }
        finally
        {
            // Kill(true) ends the whole process tree, and the screen file is deleted even when an
            // assert fails.
            editor.Kill(true);
            editor.WaitForExit();
            File.Delete(screen);
        }
    }

    // The twenty fish in area units (PathAreaEditor.GetWorldPostion reversed: area * 10 on PathBound 3000x2000 into
    // WorldBound (-1.425, 0.75, 2.87, -1.725)), each within the band of the path's areas (a little spline overshoot allowed)
    static List<string> FishAreaPositions(string shown)
    {
        List<string> positions = new List<string>();
        foreach (Match m in Regex.Matches(shown, @"Poll/\d+/Fish texture=Photos/Fish/(\w+)/\S+ pos=\((\S+),(\S+)\)"))
        {
            // Example: x = -1.425 gives 0 and x = 1.445 gives (2.87 / 2.87) * 300 = 300; for y,
            // 0.75 gives 0 and -0.975 gives 200.
            float x = (float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) + 1.425f) / 2.87f * 300;
            float y = (0.75f - float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture)) / 1.725f * 200;
            // The band x -15..315 and y 75..135 is the areas' x 0..300 and y 90..120 widened by 15
            // on each side.
            Assert.True(m.Groups[1].Value == "FatGoldFish" && x > -15 && x < 315 && y > 75 && y < 135, "fish at " + x + "," + y + "\n" + shown);
            // The raw coordinate text is kept, so the two snapshots are compared exactly.
            positions.Add(m.Groups[2].Value + "," + m.Groups[3].Value);
        }
        Assert.Equal(20, positions.Count);
        return positions;
    }

    static void WaitScreen(string screen, string text)
    {
        Stopwatch clock = Stopwatch.StartNew();
        string shown = string.Empty;
        while (!shown.Contains(text))
        {
            // Gives up after 30 seconds, putting the awaited text and the last screen in the
            // message.
            Assert.True(clock.Elapsed.TotalSeconds < 30, "waited for " + text + "\n" + shown);
            Thread.Sleep(100);
            // A file the editor has not written yet reads as empty, so polling can start before
            // the file exists.
            shown = File.Exists(screen) ? File.ReadAllText(screen) : string.Empty;
        }
    }
}
