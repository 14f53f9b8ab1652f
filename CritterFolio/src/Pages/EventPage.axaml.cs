/*
 * Edit page for one event, used like CritterPage. Init sets the event, each Refresh attaches Save
 * and fills the fields, and Save writes them back onto that same object and updates its row.
 */
using System;
using Avalonia.Interactivity;
using CritterFolio.DataModels;
using CritterFolio.Services;

namespace CritterFolio.Pages;

public partial class EventPage : Page
{
    private CritterEvent _critterEvent = new();

    public override string Title => _critterEvent.Name;

    public EventPage()
    {
        InitializeComponent();
    }

    public void Init(CritterEvent critterEvent)
    {
        _critterEvent = critterEvent;
    }

    public override void Refresh()
    {
        base.Refresh();

        Sys.Navigation?.SetTitle(Title);
        SaveButton.Click += SaveButtonClicked;
        NameBox.Text = _critterEvent.Name;
        EventDatePicker.SelectedDate = _critterEvent.DateTime.Date;
        EventTimePicker.SelectedTime = _critterEvent.DateTime.TimeOfDay;
        DescriptionBox.Text = _critterEvent.Description;
    }

    private async void SaveButtonClicked(object? sender, RoutedEventArgs e)
    {
        _critterEvent.Name = NameBox.Text ?? string.Empty;
        DateTime date = EventDatePicker.SelectedDate ?? _critterEvent.DateTime;
        // Joins the date from one picker with the time from the other. With no date the old date
        // is kept; with no time the event is set to midnight. Example: 1 May 2026 and 9:30 give
        // 2026-05-01 09:30.
        _critterEvent.DateTime = date.Date + (EventTimePicker.SelectedTime ?? TimeSpan.Zero);
        _critterEvent.Description = DescriptionBox.Text ?? string.Empty;
        try
        {
            await DatabaseService.UpdateEvent(_critterEvent);
            Sys.Navigation?.SetTitle(Title);
        }
        catch (Exception exception)
        {
            await DialogHelper.ShowMessage($"[ERROR] {exception.Message}");
            Logger.LogToFile($"[ERROR] {exception.Message}");
        }
    }

    protected override void ClearConnections()
    {
        SaveButton.Click -= SaveButtonClicked;
    }
}
