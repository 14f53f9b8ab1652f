using System;
using System.IO;
using Avalonia;
using Avalonia.Headless;
using CritterFolio.Tests;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(TestApp))]
// All tests share one database and one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CritterFolio.Tests;

public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp()
    {
        // The database lives under the local application data folder, here a fresh one per run.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), $"critterfolio-tests-{Guid.NewGuid():N}"));
        // Skia decodes the pictures for real, so a chosen picture tells apart from the default icon.
        return AppBuilder.Configure<App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
    }
}
