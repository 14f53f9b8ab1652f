/*
 * Headless UI tests of the critter page, driven through a Ui helper that starts the app, finds
 * controls by name, clicks buttons and answers dialogs. Ui.PickedFile is the file that the picker
 * buttons receive. Each test rebuilds the same three critters in an emptied database, opens one
 * from the home page, acts on its page, then checks both what is shown and what DatabaseService
 * stored.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Headless.XUnit;
using CritterFolio.Controls;
using CritterFolio.DataModels;
using CritterFolio.Pages;
using CritterFolio.Services;
using Xunit;

namespace CritterFolio.Tests;

public class CritterPageTests
{
    /// <summary>
    /// Stores Toriel, Polities and Jessie (Toriel's and Polities' kid), then opens the named one from Home.
    /// </summary>
    private static async Task<Ui> OpenFromHome(string name)
    {
        // Emptying the database first makes the lists depend only on these three rows.
        await DatabaseService.ClearAllTables();
        var toriel = new Critter { Name = "Toriel" };
        var polities = new Critter { Name = "Polities", Gender = Gender.Male };
        // Toriel and Polities are inserted before Jessie because Jessie's MotherId and FatherId
        // read the Ids those inserts set.
        await DatabaseService.AddCritter(toriel);
        await DatabaseService.AddCritter(polities);
        await DatabaseService.AddCritter(new Critter { Name = "Jessie", Gender = Gender.Male, MotherId = toriel.Id, FatherId = polities.Id });
        var ui = await Ui.Start();
        await ui.Click("MainButton", ui.All<ProfileButton>().Single(b => b.Critter.Name == name));
        return ui;
    }

    private static string TempFile(string name, string text)
    {
        // A fresh temp folder per file keeps same-named files from different tests apart.
        string folder = Directory.CreateTempSubdirectory("critterfolio-picked-").FullName;
        string path = Path.Combine(folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Reads the NameLabel text of each row of type T, in the order the rows are shown.
    /// </summary>
    private static string[] Rows<T>(Ui ui) where T : Control =>
        ui.All<T>().Select(row => (string)ui.Find<Label>("NameLabel", row).Content!).ToArray();

    [AvaloniaFact]
    public async Task Critter_page_shows_the_critter_and_save_stores_the_edits()
    {
        var ui = await OpenFromHome("Jessie");
        Assert.IsType<CritterPage>(ui.Page);
        Assert.Equal("Jessie", ui.Find<TextBox>("NameBox").Text);
        Assert.Equal(Gender.Male, ui.Find<ComboBox>("GenderBox").SelectedItem);
        var mother = ui.Find<ComboBox>("MotherBox");
        var father = ui.Find<ComboBox>("FatherBox");
        Assert.Equal("Toriel", ((Critter)mother.SelectedItem!).Name);
        Assert.Equal("Polities", ((Critter)father.SelectedItem!).Name);
        // None comes first, then the other critters; Jessie is left out of her own parent list.
        Assert.Equal(new[] { "None", "Toriel", "Polities" }, mother.Items.Cast<Critter>().Select(c => c.Name));

        ui.Find<TextBox>("NameBox").Text = "Jess";
        ui.Find<ComboBox>("GenderBox").SelectedItem = Gender.Female;
        ui.Find<CalendarDatePicker>("BirthDatePicker").SelectedDate = new DateTime(2025, 4, 5);
        // Index 0 is the None entry, so saving stores FatherId 0.
        father.SelectedIndex = 0;
        ui.Find<TextBox>("NotesBox").Text = "Renamed";
        await ui.Click("SaveButton");
        // Going back refreshes Home, which then shows the new name.
        await ui.Back();

        Assert.Contains(ui.All<ProfileButton>(), b => b.Critter.Name == "Jess");
        Critter stored = await DatabaseService.GetCritter("Jess");
        Assert.Equal((Gender.Female, new DateTime(2025, 4, 5), 0, "Renamed"), (stored.Gender, stored.DateOfBirth, stored.FatherId, stored.Notes));
        Assert.Equal((await DatabaseService.GetCritter("Toriel")).Id, stored.MotherId);
    }

    [AvaloniaFact]
    public async Task Chosen_picture_is_stored_on_save_and_shown_on_home()
    {
        var ui = await OpenFromHome("Toriel");
        var image = ui.Find<Image>("ProfileImage");
        var defaultIcon = image.Source;
        // The empty text is overwritten with the PNG bytes just below.
        Ui.PickedFile = TempFile("goat.png", "");
        // A 1x1 PNG, so the picture tells apart from the 64x64 default icon.
        File.WriteAllBytes(Ui.PickedFile, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));

        await ui.Click("PictureButton");
        Assert.Equal(new PixelSize(64, 64), ((Bitmap)defaultIcon!).PixelSize);
        Assert.Equal(new PixelSize(1, 1), ((Bitmap)image.Source!).PixelSize);
        await ui.Click("SaveButton");
        await ui.Back();

        Assert.Equal(Ui.PickedFile, (await DatabaseService.GetCritter("Toriel")).ProfileImagePath);
        var button = ui.All<ProfileButton>().Single(b => b.Critter.Name == "Toriel");
        // Home loads the picture from the saved path.
        Assert.Equal(new PixelSize(1, 1), ((Bitmap)ui.Find<Image>("ProfileImage", button).Source!).PixelSize);
    }

    [AvaloniaFact]
    public async Task Events_are_added_opened_edited_and_deleted_after_confirming()
    {
        var ui = await OpenFromHome("Toriel");
        await ui.Click("AddEventButton");
        Assert.IsType<EventPage>(ui.Page);
        // A newly added event opens with the title New Event.
        Assert.Equal("New Event", ui.Title);
        ui.Find<TextBox>("NameBox").Text = "Shearing";
        ui.Find<CalendarDatePicker>("EventDatePicker").SelectedDate = new DateTime(2026, 5, 1);
        ui.Find<TimePicker>("EventTimePicker").SelectedTime = new TimeSpan(9, 30, 0);
        await ui.Click("SaveButton");
        await ui.Back();
        // A second event is added and left unedited, so the list holds Shearing and then New
        // Event.
        await ui.Click("AddEventButton");
        await ui.Back();
        Assert.Equal(new[] { "Shearing", "New Event" }, Rows<CritterEventButton>(ui));
        int torielId = (await DatabaseService.GetCritter("Toriel")).Id;
        Assert.Equal(new DateTime(2026, 5, 1, 9, 30, 0), (await DatabaseService.GetEvents(torielId))[0].DateTime);

        var second = ui.All<CritterEventButton>().Last();
        await ui.Click("DeleteButton", second);
        // Answering No keeps both the row and the stored event.
        await ui.Answer(yes: false);
        Assert.Equal(2, (await DatabaseService.GetEvents(torielId)).Count);
        await ui.Click("DeleteButton", second);
        await ui.Answer(yes: true);
        Assert.Equal(new[] { "Shearing" }, Rows<CritterEventButton>(ui));
        Assert.Single(await DatabaseService.GetEvents(torielId));

        // Viewing opens the event page again with the saved name.
        await ui.Click("ViewButton", ui.All<CritterEventButton>().Single());
        Assert.Equal("Shearing", ui.Find<TextBox>("NameBox").Text);
    }

    [AvaloniaFact]
    public async Task Documents_are_copied_in_opened_and_deleted_with_their_copy_only()
    {
        var ui = await OpenFromHome("Toriel");
        Ui.PickedFile = TempFile("vet.txt", "vaccinated");
        await ui.Click("AddDocumentButton");

        Assert.Equal(new[] { "vet.txt" }, Rows<DocumentItem>(ui));
        Document document = Assert.Single(await DatabaseService.GetDocuments((await DatabaseService.GetCritter("Toriel")).Id));
        Assert.Equal("vet.txt", document.Name);
        // The stored path points into the data folder, at a copy holding the picked text.
        Assert.StartsWith(DatabaseService.DataFolder, document.Path);
        Assert.Equal("vaccinated", File.ReadAllText(document.Path));

        var row = ui.All<DocumentItem>().Single();
        await ui.Click("ViewButton", row);
        // In this headless run, viewing the copy shows this dialog.
        Assert.Equal("Couldn't open file", ui.DialogText);
        await ui.Click("OkButton");

        await ui.Click("DeleteButton", row);
        await ui.Answer(yes: false);
        Assert.True(File.Exists(document.Path));
        await ui.Click("DeleteButton", row);
        await ui.Answer(yes: true);
        Assert.Empty(ui.All<DocumentItem>());
        Assert.False(File.Exists(document.Path));
        // Yes deletes only the copy; the picked original stays.
        Assert.True(File.Exists(Ui.PickedFile));

        // A document whose copy was removed by hand says so, and stays.
        await ui.Click("AddDocumentButton");
        row = ui.All<DocumentItem>().Single();
        // The copy is removed by hand to test a document whose file is gone.
        File.Delete((await DatabaseService.GetDocuments(document.CritterId)).Single().Path);
        await ui.Click("ViewButton", row);
        Assert.Equal("Document does not exist", ui.DialogText);
        await ui.Click("OkButton");
        await ui.Click("DeleteButton", row);
        Assert.Equal("Document does not exist", ui.DialogText);
        await ui.Click("OkButton");
        Assert.Single(ui.All<DocumentItem>());
    }

    [AvaloniaFact]
    public async Task Family_tree_shows_parents_or_not_set_and_the_children()
    {
        var ui = await OpenFromHome("Toriel");
        await ui.Click("FamilyTreeButton");
        Assert.IsType<FamilyTreePage>(ui.Page);
        // Toriel has no mother set, and her child stack lists Jessie.
        Assert.Equal("[Mother]\nNot Set", ui.Find<TextBlock>("MotherName").Text);
        Assert.Equal("Toriel", ui.Find<TextBlock>("CritterName").Text);
        Assert.Equal(new[] { "[Child]\nJessie" }, ui.All<TextBlock>(ui.Find<StackPanel>("ChildStack")).Select(t => t.Text));

        // Opening again clears and rebuilds the critters and starts a new Ui.
        ui = await OpenFromHome("Jessie");
        await ui.Click("FamilyTreeButton");
        Assert.Equal("[Mother]\nToriel", ui.Find<TextBlock>("MotherName").Text);
        Assert.Equal("[Father]\nPolities", ui.Find<TextBlock>("FatherName").Text);
        // Jessie has no children, so the stack is empty.
        Assert.Empty(ui.All<TextBlock>(ui.Find<StackPanel>("ChildStack")));
    }
}
