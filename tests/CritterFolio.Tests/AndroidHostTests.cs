/*
 * Runs the AndroidHost program as a separate dotnet process, feeds it commands on standard input
 * and checks the lines it prints. The first line is the permission request made at start, followed
 * by one title for each command.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace CritterFolio.Tests;

/// <summary>
/// Runs examples/AndroidHost, which launches MainActivity on the stand-in as Android would.
/// </summary>
public class AndroidHostTests
{
    private static (string[] Lines, int ExitCode) RunHost(string input, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"));
        args.ToList().ForEach(start.ArgumentList.Add);
        // A fresh temp folder per run gives each host an empty database.
        start.Environment["XDG_DATA_HOME"] = Directory.CreateTempSubdirectory("critterfolio-android-").FullName;
        using var host = Process.Start(start)!;
        host.StandardInput.Write(input);
        // Closing input ends the host's read loop, which stops its main loop, so ReadToEnd
        // returns.
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        Assert.True(host.WaitForExit(60_000));
        return (output.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), host.ExitCode);
    }

    [Fact]
    public void Start_shows_home_and_asks_for_the_storage_permissions_of_the_sdk_level()
    {
        // SDK level 34, the default, asks for the two media permissions; level 30 asks for
        // external storage.
        Assert.Equal(new[] { "Permissions requested (1000): android.permission.READ_MEDIA_IMAGES, android.permission.READ_MEDIA_VIDEO", "Home" }, RunHost("").Lines);
        Assert.Equal(new[] { "Permissions requested (1000): android.permission.READ_EXTERNAL_STORAGE", "Home" }, RunHost("", "30").Lines);
    }

    [Fact]
    public void Back_pops_a_page_and_on_the_last_page_exits()
    {
        var (lines, exitCode) = RunHost("tap AddButton\nback\nback\ntap AddButton\n");

        Assert.Equal(new[] { "Home", "New Critter", "Home" }, lines[1..]);
        Assert.Equal(0, exitCode);
    }
}
