using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Page = CritterFolio.Pages.Page;

namespace CritterFolio.Tests;

/// <summary>
/// Drives the main view in a window as a user does: presses buttons, answers dialogs, reads what is shown.
/// </summary>
public sealed class Ui(Window window, MainView view)
{
    /// <summary>
    /// The file that the app's file pickers return, as if the user had chosen it.
    /// </summary>
    public static string? PickedFile;

    private static IStorageProvider? _files;
    private static Ui? _last;

    public MainView View => view;

    /// <summary>
    /// Opens the main view on what the test has stored.
    /// </summary>
    public static async Task<Ui> Start()
    {
        // The platform's provider finds files by path; the app's pickers answer with PickedFile.
        _files ??= new Window().StorageProvider;
        AvaloniaLocator.CurrentMutable.Bind<IStorageProviderFactory>().ToConstant(new PickerFactory());

        // One main view at a time, as in the app.
        _last?.Close();
        var window = new Window { Width = 480, Height = 2000, Content = new MainView() };
        window.Show();
        _last = new Ui(window, (MainView)window.Content);
        await _last.Settle();
        return _last;
    }

    private void Close() => window.Close();

    /// <summary>
    /// Lets the database calls and the UI work they start run to their end.
    /// </summary>
    public async Task Settle()
    {
        for (int i = 0; i < 10; i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(15);
        }
    }

    public Page Page => (Page)view.FindControl<ContentControl>("PageHost")!.Content!;

    public string? Title => view.FindControl<Label>("TitleLabel")!.Content as string;

    public Button[] HeaderButtons => All<Button>(view.FindControl<StackPanel>("HeaderButtons")).ToArray();

    public string DialogText => All<TextBlock>().Last(t => t.FindAncestorOfType<Button>() == null && t.Text != null).Text!;

    public IEnumerable<T> All<T>(Visual? within = null) where T : Visual => (within ?? window).GetVisualDescendants().OfType<T>();

    public T Find<T>(string name, Visual? within = null) where T : Control => All<T>(within).First(c => c.Name == name);

    public async Task Click(string name, Visual? within = null) => await Click(Find<Button>(name, within));

    public async Task Click(Button button)
    {
        Assert.True(button.IsEffectivelyVisible, $"{button.Name} is not shown");
        button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        await Settle();
    }

    public async Task Back() => await Click("BackButton");

    public async Task Answer(bool yes) => await Click(yes ? "YesButton" : "NoButton");

    private sealed class PickerFactory : IStorageProviderFactory
    {
        public IStorageProvider CreateProvider(TopLevel topLevel) => DispatchProxy.Create<IStorageProvider, Picker>();
    }

    public class Picker : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? method, object?[]? args) =>
            method!.Name == nameof(IStorageProvider.OpenFilePickerAsync) ? Pick() : method.Invoke(_files, args);

        private static async Task<IReadOnlyList<IStorageFile>> Pick()
        {
            IStorageFile? file = PickedFile == null ? null : await _files!.TryGetFileFromPathAsync(PickedFile);
            return file == null ? Array.Empty<IStorageFile>() : new[] { file };
        }
    }
}
