/*
 * Shows one critter event as a row with its name and two buttons. Init stores the event and wires
 * the buttons. Viewing opens an event page for it. Deleting asks for confirmation, removes the
 * event from the database, then raises Deleted so the owner can drop the row.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using CritterFolio.DataModels;
using CritterFolio.Pages;
using CritterFolio.Services;

namespace CritterFolio.Controls;

public partial class CritterEventButton : UserControl
{
    /// <summary>
    /// Raised only after the database delete has finished, with this control as sender.
    /// </summary>
    public event EventHandler? Deleted;
    private CritterEvent? _critterEvent;
    public CritterEventButton()
    {
        InitializeComponent();
    }

    public void Init(CritterEvent critterEvent)
    {
        _critterEvent = critterEvent;
        NameLabel.Content = critterEvent.Name;
        ViewButton.Click += ViewButtonOnClick;
        DeleteButton.Click += DeleteButtonOnClick;
    }

    private async void DeleteButtonOnClick(object? sender, RoutedEventArgs e)
    {
        // Both handlers do nothing until Init has supplied an event.
        if(_critterEvent == null) return;
        var start = await DialogHelper.ShowConfirmationDialog("Are you sure you want to delete the event?");
        if (!start) return;
        await DatabaseService.DeleteEvent(_critterEvent);
        Deleted?.Invoke(this, EventArgs.Empty);
    }

    private async void ViewButtonOnClick(object? sender, RoutedEventArgs e)
    {
        if(_critterEvent == null) return;
        EventPage eventPage = new EventPage();
        eventPage.Init(_critterEvent);
        Sys.Navigation?.PushPage(eventPage);
    }
}
