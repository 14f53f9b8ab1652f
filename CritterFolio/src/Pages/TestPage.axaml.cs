/*
 * Backs the settings page, which has three actions: inserting sample critters, clearing every
 * table after a confirmation, and opening the log page. Sample insertion adds two parents first,
 * reads them back by name to learn the Ids the database assigned, then adds a third critter whose
 * MotherId and FatherId point at them. Database failures are caught so they do not escape the
 * async void handlers. Insert errors are shown and logged, while clear errors are logged and
 * written to the console.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using CritterFolio.DataModels;
using CritterFolio.Services;
using DialogHostAvalonia;

namespace CritterFolio.Pages;

public partial class TestPage : Page
{
    /// <summary>
    /// Refresh passes this to the navigation host so the header matches the page.
    /// </summary>
    public override string Title => "Settings";

    public TestPage()
    {
        InitializeComponent();
        TestDataButton.Click += TestDataButtonClicked;
        ClearDbButton.Click += ClearDbButtonClicked;
        OpenLogButton.Click += OpenLogButtonClicked;
    }

    private async void TestDataButtonClicked(object? sender, RoutedEventArgs e)
    {
        var start = await DialogHelper.ShowConfirmationDialog("Are you sure you want to insert test data into the database?");
        if (!start) return;
        try
        {
            await DatabaseService.AddCritter(new Critter
            {
                Name = "Toriel",
                DateOfBirth = new DateTime(2018, 7, 4),
                Gender = Gender.Female,
                Notes = "The very first goat on the farm, found on July 4th 2019 abandoned on the roadside. Named after Toriel from Undertale.",
            });
            await DatabaseService.AddCritter(new Critter
            {
                Name = "Polities",
                DateOfBirth = new DateTime(2024, 1, 1),
                Gender = Gender.Male,
                Notes = "The first pure bred Nigerian Dwarf purchased on the farm. Named after Polities from Homer's Odyssey.",
            });

            // The parents are reloaded to get the Ids SQLite assigned on insert, because the child
            // row below needs both before it can be added.
            var toriel = await DatabaseService.GetCritter("Toriel");
            var polities = await DatabaseService.GetCritter("Polities");
            
            await DatabaseService.AddCritter(new Critter
            {
                Name = "Jessie",
                DateOfBirth = new DateTime(2025, 4, 5),
                Gender = Gender.Male,
                Notes = "Polities' first son. Named after Jessie from The Last Of Us.",
                MotherId = toriel.Id,
                FatherId = polities.Id
            });
        }
        catch (Exception exception)
        {
            // The message is shown before it is logged, so the file entry is written only after
            // the dialog's task completes.
            await DialogHelper.ShowMessage($"[ERROR] {exception.Message}");
            Logger.LogToFile($"[ERROR] {exception.Message}");
        }
    }

    private void OpenLogButtonClicked(object? sender, RoutedEventArgs args)
    {
        Sys.Navigation?.PushPage(new LogPage());
    }
    
    private async void ClearDbButtonClicked(object? sender, RoutedEventArgs args)
    {
        var start = await DialogHelper.ShowConfirmationDialog("Are you sure you want to clear the database?");
        if (!start) return;
        try
        {
            await DatabaseService.ClearAllTables();
        }
        catch (Exception e)
        {
            // No dialog is shown on this path, and the full exception text, not just its message,
            // goes to the log.
            Logger.LogToFile(e.ToString());
            Console.WriteLine(e);
        }
    }

    public override void Refresh()
    {
        // Connections are cleared before the title is set, and this page's override releases
        // nothing.
        ClearConnections();
        
        Sys.Navigation?.SetTitle(Title);
    }
    
    protected override void ClearConnections()
    {
    }
}
