// Stand-in for Avalonia.Android's AvaloniaMainActivity: sets the app up on Avalonia's headless
// platform with a single-view lifetime and shows its main view in a headless window, the screen.
using Android.App;
using Android.OS;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;

namespace Avalonia.Android;

public class AvaloniaMainActivity<TApp> : Activity where TApp : Application, new()
{
    protected virtual AppBuilder CustomizeAppBuilder(AppBuilder builder) => builder;

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        var lifetime = new SingleViewLifetime();
        CustomizeAppBuilder(AppBuilder.Configure<TApp>())
            .UseHeadless(new AvaloniaHeadlessPlatformOptions())
            .SetupWithLifetime(lifetime);
        new Window { Width = 400, Height = 800, Content = lifetime.MainView }.Show();
    }

    private sealed class SingleViewLifetime : ISingleViewApplicationLifetime
    {
        public Control? MainView { get; set; }
    }
}
