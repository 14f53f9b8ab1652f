// Does the Android host's part for MainActivity on the stand-in in stubs/Android: launches it at the
// SDK level given as the argument (34 when none), then reads lines from standard input:
// "back" presses the back button, "tap NAME" touches the named button. After each it prints the title.
using System;
using System.Linq;
using System.Threading;
using Android.OS;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CritterFolio;
using CritterFolio.Android;

if (args.Length > 0) Build.VERSION.SdkInt = (BuildVersionCodes)int.Parse(args[0]);
var activity = new MainActivity();
activity.PerformCreate(null);

void PrintTitle()
{
    // The pages load from the database in the background; the title is read once they have settled.
    Thread.Sleep(500);
    Dispatcher.UIThread.Invoke(() => Console.WriteLine(Sys.Navigation!.FindControl<Label>("TitleLabel")!.Content));
}

void Tap(string name)
{
    var screen = TopLevel.GetTopLevel(Sys.Navigation)!;
    var button = screen.GetVisualDescendants().OfType<Button>().First(b => b.Name == name && b.IsEffectivelyVisible);
    button.BringIntoView();
    screen.UpdateLayout();
    Point point = button.TranslatePoint(new Point(button.Bounds.Width / 2, button.Bounds.Height / 2), screen)!.Value;
    var finger = screen.TouchBegin(point, RawInputModifiers.None);
    screen.TouchEnd(finger, point, RawInputModifiers.None);
}

var stdinClosed = new CancellationTokenSource();
new Thread(() =>
{
    PrintTitle();
    while (Console.ReadLine() is { } line)
    {
        if (line == "back") Dispatcher.UIThread.Invoke(activity.OnBackPressed);
        else if (line.StartsWith("tap ")) Dispatcher.UIThread.Invoke(() => Tap(line[4..].Trim()));
        else continue;
        PrintTitle();
    }
    stdinClosed.Cancel();
}) { IsBackground = true }.Start();
Dispatcher.UIThread.MainLoop(stdinClosed.Token);
