/*
 * Edit page for one critter. Init hands the page a critter, and each Refresh attaches the button
 * handlers, fills the fields and reloads the parent choices, events and documents from the
 * database; MainView runs Refresh whenever the page comes to the top of its stack. Save copies the
 * fields back onto that same critter object and updates its row. The family tree and event buttons
 * push further pages, and adding a document copies the picked file into the data folder and
 * records it. Each handler attached in Refresh has a matching removal in ClearConnections, so a
 * new button needs both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using CritterFolio.Controls;
using CritterFolio.DataModels;
using CritterFolio.Services;

namespace CritterFolio.Pages;

public partial class CritterPage : Page
{
    /// <summary>
    /// Stands for "no parent" in the mother and father lists; its Id is the zero that means none.
    /// </summary>
    private static readonly Critter NoParent = new() { Id = 0, Name = "None" };

    /// <summary>
    /// Starts as an empty critter so Title and Refresh have something to read before Init; after
    /// Init this is the caller's object, and Save edits it in place.
    /// </summary>
    private Critter _critter = new();

    public override string Title => _critter.Name;

    public CritterPage()
    {
        InitializeComponent();
        // The box lists every Gender value; Refresh then selects the critter's own.
        GenderBox.ItemsSource = Enum.GetValues<Gender>();
    }

    /// <summary>
    /// Must run before the page is pushed, because PushPage calls Refresh at once and Refresh reads
    /// _critter.
    /// </summary>
    public void Init(Critter critter)
    {
        _critter = critter;
    }

    public override void Refresh()
    {
        base.Refresh();

        Sys.Navigation?.SetTitle(Title);
        // Refresh runs again each time the page returns to the top, so these attachments are
        // paired with the removals in ClearConnections.
        PictureButton.Click += PictureButtonClicked;
        SaveButton.Click += SaveButtonClicked;
        FamilyTreeButton.Click += FamilyTreeButtonClicked;
        AddEventButton.Click += AddEventButtonClicked;
        AddDocumentButton.Click += AddDocumentButtonClicked;

        NameBox.Text = _critter.Name;
        GenderBox.SelectedItem = _critter.Gender;
        BirthDatePicker.SelectedDate = _critter.DateOfBirth;
        NotesBox.Text = _critter.Notes;
        ShowPicture();
        RefreshLists();
    }

    private void ShowPicture()
    {
        // As on ProfileButton, a missing or unreadable path leaves the default icon in place.
        try
        {
            ProfileImage.Source = new Bitmap(_critter.ProfileImagePath);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The lists fill only after the awaits finish, so right after Refresh returns they may still
    /// be empty. Errors are written to the console and the page stays as it was.
    /// </summary>
    private async void RefreshLists()
    {
        try
        {
            List<Critter> critters = await DatabaseService.GetAllCritters();
            List<CritterEvent> events = await DatabaseService.GetEvents(_critter.Id);
            List<Document> documents = await DatabaseService.GetDocuments(_critter.Id);

            // A critter can't be its own parent, so it is left out of both lists.
            var parents = critters.Where(c => c.Id != _critter.Id).Prepend(NoParent).ToList();
            // Both boxes share one list instance.
            MotherBox.ItemsSource = parents;
            FatherBox.ItemsSource = parents;
            // The stored parent Id is looked up in the list. An Id of 0 matches NoParent itself,
            // and an Id with no matching critter falls back to NoParent. Example: Jessie, whose
            // MotherId is Toriel's Id, selects Toriel.
            MotherBox.SelectedItem = parents.FirstOrDefault(c => c.Id == _critter.MotherId) ?? NoParent;
            FatherBox.SelectedItem = parents.FirstOrDefault(c => c.Id == _critter.FatherId) ?? NoParent;

            // Cleared first because Refresh runs again after an event page is popped; without this
            // the rows would repeat.
            EventStack.Children.Clear();
            foreach (CritterEvent critterEvent in events)
            {
                var button = new CritterEventButton();
                button.Init(critterEvent);
                // A deleted event takes its own button out of the stack without a reload.
                button.Deleted += (_, _) => EventStack.Children.Remove(button);
                EventStack.Children.Add(button);
            }

            DocumentStack.Children.Clear();
            foreach (Document document in documents)
            {
                AddDocumentItem(document);
            }
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    /// <summary>
    /// Shared by the reload and by AddDocumentButtonClicked, so a new document shows without
    /// fetching the list again.
    /// </summary>
    private void AddDocumentItem(Document document)
    {
        var item = new DocumentItem();
        item.Init(document);
        item.DocumentWasDeleted += (_, _) => DocumentStack.Children.Remove(item);
        DocumentStack.Children.Add(item);
    }

    /// <summary>
    /// Gives null when the control has no top level or the user cancels, since the picker then
    /// returns no files. A null fileTypes means no filter.
    /// </summary>
    private async Task<IStorageFile?> PickFile(string title, IReadOnlyList<FilePickerFileType>? fileTypes)
    {
        TopLevel? topLevel = TopLevel.GetTopLevel(this);
        if (topLevel == null) return null;
        var files = await topLevel.StorageProvider.OpenFilePickerAsync(
            new FilePickerOpenOptions { Title = title, AllowMultiple = false, FileTypeFilter = fileTypes });
        return files.FirstOrDefault();
    }

    /// <summary>
    /// The chosen picture is shown at once and stored with the other fields on Save.
    /// </summary>
    private async void PictureButtonClicked(object? sender, RoutedEventArgs e)
    {
        IStorageFile? file = await PickFile("Choose a profile picture", new[] { FilePickerFileTypes.ImageAll });
        // A file with no local path is ignored. The path is set only on the in-memory critter
        // until Save stores it.
        if (file?.TryGetLocalPath() is not { } path) return;
        _critter.ProfileImagePath = path;
        ShowPicture();
    }

    private async void SaveButtonClicked(object? sender, RoutedEventArgs e)
    {
        // Empty text becomes an empty string. With no gender or date selected, the old value is
        // kept.
        _critter.Name = NameBox.Text ?? string.Empty;
        _critter.Gender = GenderBox.SelectedItem as Gender? ?? _critter.Gender;
        _critter.DateOfBirth = BirthDatePicker.SelectedDate ?? _critter.DateOfBirth;
        // NoParent and a missing selection both give 0.
        _critter.MotherId = (MotherBox.SelectedItem as Critter)?.Id ?? 0;
        _critter.FatherId = (FatherBox.SelectedItem as Critter)?.Id ?? 0;
        _critter.Notes = NotesBox.Text ?? string.Empty;
        try
        {
            // On failure the edits stay on the in-memory critter while the row is unchanged.
            await DatabaseService.UpdateCritter(_critter);
            Sys.Navigation?.SetTitle(Title);
            Logger.LogToFile($"Critter {_critter.Id} was saved");
        }
        catch (Exception exception)
        {
            await DialogHelper.ShowMessage($"[ERROR] {exception.Message}");
            Logger.LogToFile($"[ERROR] {exception.Message}");
        }
    }

    private void FamilyTreeButtonClicked(object? sender, RoutedEventArgs e)
    {
        var page = new FamilyTreePage();
        page.Init(_critter);
        Sys.Navigation?.PushPage(page);
    }

    /// <summary>
    /// The new event is stored first, then opened; back on this page the list shows it.
    /// </summary>
    private async void AddEventButtonClicked(object? sender, RoutedEventArgs e)
    {
        // The CritterId makes GetEvents find the event. The insert runs before the page opens, so
        // EventPage edits a stored row; if the insert fails, no page opens.
        var critterEvent = new CritterEvent { CritterId = _critter.Id };
        try
        {
            await DatabaseService.AddEvent(critterEvent);
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
            return;
        }

        var page = new EventPage();
        page.Init(critterEvent);
        Sys.Navigation?.PushPage(page);
    }

    /// <summary>
    /// The picked file is copied into the app's data folder, so deleting the document never
    /// touches the user's original.
    /// </summary>
    private async void AddDocumentButtonClicked(object? sender, RoutedEventArgs e)
    {
        IStorageFile? file = await PickFile("Choose a document", null);
        if (file == null) return;
        try
        {
            // The Documents subfolder is created if it is missing.
            string folder = Path.Combine(DatabaseService.DataFolder, "Documents");
            Directory.CreateDirectory(folder);
            // The unique prefix keeps two files of the same name apart.
            string copyPath = Path.Combine(folder, $"{Guid.NewGuid():N}_{file.Name}");
            await using (Stream input = await file.OpenReadAsync())
            await using (FileStream output = File.Create(copyPath))
            {
                await input.CopyToAsync(output);
            }

            // Name keeps the picked file's name without the prefix, while Path points at the copy.
            var document = new Document { CritterId = _critter.Id, Name = file.Name, Path = copyPath };
            await DatabaseService.AddDocument(document);
            Logger.LogToFile($"Document {file.Name} was added");
            AddDocumentItem(document);
        }
        catch (Exception exception)
        {
            await DialogHelper.ShowMessage($"[ERROR] {exception.Message}");
            Logger.LogToFile($"[ERROR] {exception.Message}");
        }
    }

    protected override void ClearConnections()
    {
        PictureButton.Click -= PictureButtonClicked;
        SaveButton.Click -= SaveButtonClicked;
        FamilyTreeButton.Click -= FamilyTreeButtonClicked;
        AddEventButton.Click -= AddEventButtonClicked;
        AddDocumentButton.Click -= AddDocumentButtonClicked;
    }
}
