/*
 * Desktop entry point: starts App with the classic desktop lifetime and the Inter font.
 */
using System;
using Avalonia;

namespace CritterFolio;

public static class Program
{
    [STAThread]
    public static void Main(string[] args) =>
        AppBuilder.Configure<App>().UsePlatformDetect().WithInterFont().StartWithClassicDesktopLifetime(args);
}
