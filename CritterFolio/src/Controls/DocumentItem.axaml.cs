/*
 * Shows one stored document as a row with its name and view and delete buttons, and acts on the
 * file at the document's path. Init must be called before the buttons do anything, because it
 * stores the document and attaches both click handlers; the handlers return early while no
 * document is set. Deleting asks for confirmation, removes the database record and then the file,
 * and raises DocumentWasDeleted so the owner can refresh. Viewing resolves the path through the
 * hosting window's storage provider and hands the file to the platform launcher, reporting each
 * failure by dialog and log.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using CritterFolio.DataModels;
using CritterFolio.Services;

namespace CritterFolio.Controls;

public partial class DocumentItem : UserControl
{
    /// <summary>
    /// Raised only after both the database record and the file have been removed; the sender is
    /// this control.
    /// </summary>
    public event EventHandler? DocumentWasDeleted;
    private Document? _document;

    public DocumentItem()
    {
        InitializeComponent();
    }

    public void Init(Document document)
    {
        _document = document;
        NameLabel.Content = document.Name;
        // Handlers are attached here rather than in the constructor, so clicks before Init have no
        // effect.
        ViewButton.Click += ViewButtonOnClick;
        DeleteButton.Click += DeleteButtonOnClick;
    }

    private async void DeleteButtonOnClick(object? sender, RoutedEventArgs e)
    {
        if (_document == null)
        {
            return;
        }

        // When the file is missing, nothing is deleted, not even the database record; only a
        // message is shown.
        if (System.IO.File.Exists(_document.Path))
        {
            bool result = await DialogHelper.ShowConfirmationDialog(
                "Are you sure you want to delete this document?");

            if (!result)
            {
                return;
            }

            await DatabaseService.DeleteDocument(_document.Id);
            System.IO.File.Delete(_document.Path);
            DocumentWasDeleted?.Invoke(this, EventArgs.Empty);
        }
        else
        {
            await DialogHelper.ShowMessage("Document does not exist");
        }
    }

    private async void ViewButtonOnClick(object? sender, RoutedEventArgs e)
    {
        if (_document == null)
        {
            return;
        }

        if (!System.IO.File.Exists(_document.Path))
        {
            await DialogHelper.ShowMessage("Document does not exist");
            Logger.LogToFile("Document does not exist");
            return;
        }

        // Launcher and StorageProvider come from the window hosting this control, and the top
        // level is null when the control is not attached to one.
        TopLevel? topLevel = TopLevel.GetTopLevel(this);
        if (topLevel?.Launcher == null)
        {
            await DialogHelper.ShowMessage("Launcher unavailable");
            Logger.LogToFile("Launcher unavailable");
            return;
        }

        try
        {
            // The path is wrapped in a Uri, so a relative path throws a UriFormatException and
            // ends up in the catch below.
            var file =
                await topLevel.StorageProvider.TryGetFileFromPathAsync(new Uri(_document.Path));

            if (file == null)
            {
                await DialogHelper.ShowMessage("Unable to access document");
                Logger.LogToFile("Unable to access document");
                return;
            }

            bool result = await topLevel.Launcher.LaunchFileAsync(file);

            if (result)
            {
                return;
            }

            await DialogHelper.ShowMessage("Couldn't open file");
            Logger.LogToFile($"[ERROR] Couldn't open file: {_document.Path}");
        }
        catch (Exception ex)
        {
            await DialogHelper.ShowMessage(
                $"[ERROR] Couldn't open {_document.Path}: Due to current limitations with Android's newer external permissions policies. This will be fixed in a later release.");
            Logger.LogToFile($"[ERROR] Couldn't open file: {ex.Message}");
        }
    }
}
