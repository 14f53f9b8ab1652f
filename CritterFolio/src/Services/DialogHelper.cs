/*
 * Builds a message with a right-aligned row of buttons and shows it in the DialogHost with this
 * identifier. Each button closes that host with its own answer, which DialogHost.Show then
 * returns.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using DialogHostAvalonia;

namespace CritterFolio.Services;

/// <summary>
/// Shows dialogs in the main view's DialogHost and returns the answer.
/// </summary>
public static class DialogHelper
{
    /// <summary>
    /// A DialogHost with this Identifier must be in the visual tree for Show to have a host to open
    /// in.
    /// </summary>
    public const string HostIdentifier = "MainDialogHost";

    public static async Task<bool> ShowConfirmationDialog(string message)
    {
        var result = await DialogHost.Show(DialogContent(message, CloseButton("YesButton", "Yes", true), CloseButton("NoButton", "No", false)), HostIdentifier);
        // Yes closes with true and No with false; any other result, such as null, counts as No.
        return result is true;
    }

    public static async Task ShowMessage(string message)
    {
        await DialogHost.Show(DialogContent(message, CloseButton("OkButton", "OK", null)), HostIdentifier);
    }

    private static Button CloseButton(string name, string text, object? answer)
    {
        // The tests find the buttons by these names: YesButton, NoButton and OkButton.
        var button = new Button { Name = name, Content = text, Classes = { "normal" }, MinWidth = 80 };
        button.Click += (_, _) => DialogHost.Close(HostIdentifier, answer);
        return button;
    }

    private static StackPanel DialogContent(string message, params Button[] buttons)
    {
        var buttonRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 10, HorizontalAlignment = HorizontalAlignment.Right };
        buttonRow.Children.AddRange(buttons);
        return new StackPanel
        {
            Spacing = 15,
            MaxWidth = 400,
            Children = { new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap }, buttonRow }
        };
    }
}
