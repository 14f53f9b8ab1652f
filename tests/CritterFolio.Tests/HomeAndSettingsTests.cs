/*
 * Tests for the home and settings pages, driven through the Ui helper the way a user would use
 * them. Each test first resets the shared database with Store and then starts a fresh main view.
 * It clicks buttons and answers yes/no dialogs, then checks both what the window shows and what
 * the database now holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using CritterFolio.Controls;
using CritterFolio.DataModels;
using CritterFolio.Pages;
using CritterFolio.Services;
using Xunit;

namespace CritterFolio.Tests;

public class HomeAndSettingsTests
{
    /// <summary>
    /// Returns the names on the visible profile buttons, in visual-tree order. Buttons hidden by a
    /// search are left out, so a filtered list comes back shorter.
    /// </summary>
    private static string[] Shown(Ui ui) =>
        ui.All<ProfileButton>().Where(b => b.IsVisible).Select(b => b.Critter.Name).ToArray();

    /// <summary>
    /// Clears every table before adding anything, so a test sees only the critters it names.
    /// Store() with no names leaves the database empty, and critters are added in the order given.
    /// </summary>
    private static async Task Store(params string[] names)
    {
        await DatabaseService.ClearAllTables();
        foreach (string name in names)
        {
            await DatabaseService.AddCritter(new Critter { Name = name });
        }
    }

    [AvaloniaFact]
    public async Task Home_lists_every_stored_critter_under_its_title_and_gear()
    {
        await Store("Toriel", "Polities");
        var ui = await Ui.Start();

        Assert.Equal("Home", ui.Title);
        Assert.Equal(new[] { "Toriel", "Polities" }, Shown(ui));
        // Home has exactly one header button. Later tests use HeaderButtons[0] to open Settings.
        Assert.Equal("\ue270", Assert.Single(ui.HeaderButtons).Content);
    }

    [AvaloniaFact]
    public async Task Search_keeps_case_insensitive_matches_and_says_when_none_match()
    {
        await Store("Toriel", "Polities", "Jessie");
        var ui = await Ui.Start();
        var box = ui.Find<TextBox>("SearchBox");
        var noResults = ui.Find<Label>("NoResultsLabel");

        // The upper-case query still matches "Jessie", so matching ignores case.
        box.Text = "JES";
        await ui.Click("SearchButton");
        Assert.Equal(new[] { "Jessie" }, Shown(ui));
        Assert.False(noResults.IsVisible);

        box.Text = "zz";
        await ui.Click("SearchButton");
        Assert.Empty(Shown(ui));
        Assert.True(noResults.IsVisible);

        // An empty query brings back all three critters and hides the no-results label again.
        box.Text = "";
        await ui.Click("SearchButton");
        Assert.Equal(3, Shown(ui).Length);
        Assert.False(noResults.IsVisible);
    }

    [AvaloniaFact]
    public async Task Plus_stores_a_new_critter_and_opens_its_page()
    {
        await Store();
        var ui = await Ui.Start();

        await ui.Click("AddButton");

        // One click stores exactly one critter with the default name and switches to that
        // critter's page.
        Critter stored = Assert.Single(await DatabaseService.GetAllCritters());
        Assert.Equal("New Critter", stored.Name);
        Assert.IsType<CritterPage>(ui.Page);
        Assert.Equal("New Critter", ui.Title);
    }

    [AvaloniaFact]
    public async Task Test_data_is_inserted_only_when_confirmed()
    {
        await Store();
        var ui = await Ui.Start();
        await ui.Click(ui.HeaderButtons[0]);
        Assert.Equal("Settings", ui.Title);

        await ui.Click("TestDataButton");
        Assert.Equal("Are you sure you want to insert test data into the database?", ui.DialogText);
        // Declining closes the dialog and writes nothing.
        await ui.Answer(yes: false);
        Assert.Empty(await DatabaseService.GetAllCritters());

        await ui.Click("TestDataButton");
        await ui.Answer(yes: true);
        var critters = (await DatabaseService.GetAllCritters()).ToDictionary(c => c.Name);
        Assert.Equal(new[] { "Toriel", "Polities", "Jessie" }, critters.Keys);
        // The inserted test data links Jessie to Toriel as mother and to Polities as father by
        // their Ids.
        Assert.Equal(critters["Toriel"].Id, critters["Jessie"].MotherId);
        Assert.Equal(critters["Polities"].Id, critters["Jessie"].FatherId);

        // Going back shows Home listing the inserted critters.
        await ui.Back();
        Assert.Equal(new[] { "Toriel", "Polities", "Jessie" }, Shown(ui));
    }

    [AvaloniaFact]
    public async Task Clear_database_removes_critters_events_and_documents_once_confirmed()
    {
        await Store("Toriel");
        // The event and document are both attached to critter id 1, and the same id is queried
        // after clearing.
        await DatabaseService.AddEvent(new CritterEvent { CritterId = 1 });
        await DatabaseService.AddDocument(new Document { CritterId = 1 });
        var ui = await Ui.Start();
        await ui.Click(ui.HeaderButtons[0]);

        await ui.Click("ClearDbButton");
        await ui.Answer(yes: false);
        Assert.Single(await DatabaseService.GetAllCritters());

        await ui.Click("ClearDbButton");
        await ui.Answer(yes: true);
        Assert.Empty(await DatabaseService.GetAllCritters());
        Assert.Empty(await DatabaseService.GetEvents(1));
        Assert.Empty(await DatabaseService.GetDocuments(1));
        await ui.Back();
        Assert.Empty(Shown(ui));
    }

    [AvaloniaFact]
    public async Task Open_log_file_shows_what_was_logged()
    {
        await Store();
        var ui = await Ui.Start();
        // The Guid makes the line unique, so a match cannot come from earlier log content.
        string line = $"test line {Guid.NewGuid()}";
        Logger.LogToFile(line);

        await ui.Click(ui.HeaderButtons[0]);
        await ui.Click("OpenLogButton");

        Assert.IsType<LogPage>(ui.Page);
        Assert.Contains(line, ui.Find<TextBox>("OutputBox").Text);
        // The line must also be in log.txt under the app's base directory.
        Assert.Contains(line, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "log.txt")));
    }

    [AvaloniaFact]
    public async Task Each_page_gets_only_its_own_header_buttons_and_back_refreshes_the_page_below()
    {
        await Store("Toriel");
        var ui = await Ui.Start();
        Assert.False(ui.Find<Button>("BackButton").IsVisible);

        await ui.Click(ui.HeaderButtons[0]);
        // Settings gets no header buttons, because Home's buttons are removed rather than kept.
        Assert.Empty(ui.HeaderButtons);
        Assert.True(ui.Find<Button>("BackButton").IsVisible);
        // This critter is added directly while Settings is open, so it only appears if Back
        // reloads Home.
        await DatabaseService.AddCritter(new Critter { Name = "Polities" });

        await ui.Back();
        Assert.Equal("Home", ui.Title);
        Assert.Single(ui.HeaderButtons);
        Assert.False(ui.Find<Button>("BackButton").IsVisible);
        Assert.Equal(new[] { "Toriel", "Polities" }, Shown(ui));
        // After going back, the view reports Home as its last page again.
        Assert.True(ui.View.IsLastPage());
    }
}
