/*
 * Shows each stored critter as a profile button, filters the buttons by name and opens a critter's
 * page when one is clicked. Refresh clears old subscriptions through the base class, adds a header
 * button, hooks the add and search buttons, then reloads the stack from the database; searching
 * only hides or shows the buttons already loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;
using CritterFolio.Controls;
using CritterFolio.DataModels;
using CritterFolio.Services;

namespace CritterFolio.Pages;

public partial class HomePage : Page
{
    public override string Title => "Home";
    
    public HomePage()
    {
        InitializeComponent();
    }

    public override void Refresh()
    {
        // This must run before the subscriptions below: the base call unsubscribes the add and
        // search handlers, so repeated refreshes keep one subscription each instead of firing
        // twice.
        base.Refresh();

        Sys.Navigation?.SetTitle(Title);
        CreateHeaderButtons();
        AddButton.Click += AddButtonClicked;
        SearchButton.Click += SearchClicked;
        RefreshProfileButtons();
    }

    private void SearchClicked(object? sender, RoutedEventArgs e)
    {
        // Every button is made visible first so an earlier filter does not linger, which means an
        // empty search box shows the full list.
        ResetCritterStackVisibility();
        if (string.IsNullOrEmpty(SearchBox.Text))
        {
            return;
        }

        foreach (Control child in CritterStack.Children)
        {
            if (child is not ProfileButton { Critter: not null } button)
            {
                continue;
            }

            // This is a case-insensitive substring match under the current culture, so searching
            // "mo" keeps a critter named "Momo".
            if (!button.Critter.Name.Contains(SearchBox.Text, StringComparison.CurrentCultureIgnoreCase))
            {
                button.IsVisible = false;
            }
        }

        // The label appears only when no child of the stack is left visible.
        NoResultsLabel.IsVisible = !CritterStack.Children.Any(child => child.IsVisible);
    }

    private void ResetCritterStackVisibility()
    {
        NoResultsLabel.IsVisible = false;
        foreach (Control child in CritterStack.Children)
        {
            if (child is ProfileButton button)
            {
                button.IsVisible = true;
            }
        }
    }

    private void CreateHeaderButtons()
    {
        var settingsBttn = new Button { Classes = { "headerBttn" }, Content = "\ue270" };
        settingsBttn.Click += SettingsPage;
        Sys.Navigation?.AddHeaderButton(settingsBttn);
    }

    private async void RefreshProfileButtons()
    {
        // The stack is cleared before the await, so it stays empty while loading; if the database
        // call throws, the exception is only written to the console and no buttons are added.
        CritterStack.Children.Clear();
        NoResultsLabel.IsVisible = false;
        try
        {
            List<Critter> critters = await DatabaseService.GetAllCritters();
            foreach (Critter critter in critters)
            {
                AddProfileButton(critter);
            }
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    private void AddProfileButton(Critter critter)
    {
        // add button to stack
        var bttn = new ProfileButton();
        bttn.Init(critter);
        CritterStack.Children.Add(bttn);

        // add click connection
        bttn.Clicked += (sender, args) =>
        {
            ProfileButtonClicked(critter);
        };
    }

    private void ProfileButtonClicked(Critter critter)
    {
        var page = new CritterPage();
        page.Init(critter);
        Sys.Navigation?.PushPage(page);
    }

    internal async void AddButtonClicked(object? sender, RoutedEventArgs e)
    {
        var newCritter = new Critter();
        try
        {
            // The critter is stored before its button is added and its page opened; if storing
            // throws, neither happens and the error only reaches the console.
            await DatabaseService.AddCritter(newCritter);
            AddProfileButton(newCritter);
            Logger.LogToFile("New critter was added");
            ProfileButtonClicked(newCritter);
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    private void SettingsPage(object? sender, RoutedEventArgs args)
    {
        Sys.Navigation?.PushPage(new TestPage());
    }

    protected override void ClearConnections()
    {
        AddButton.Click -= AddButtonClicked;
        SearchButton.Click -= SearchClicked;
    }
}
