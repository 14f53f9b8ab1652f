/*
 * Avalonia application class: it loads its XAML, then gives a new MainView to whichever lifetime
 * the platform runs. On desktop that view fills a 480 by 800 window; under a single-view lifetime
 * it becomes the lone view.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;

namespace CritterFolio;

public partial class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Both lifetimes hold the same main view, which starts on HomePage.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new Window { Title = "CritterFolio", Width = 480, Height = 800, Content = new MainView() };
        }
        else if (ApplicationLifetime is ISingleViewApplicationLifetime singleView)
        {
            singleView.MainView = new MainView();
        }

        base.OnFrameworkInitializationCompleted();
    }
}
