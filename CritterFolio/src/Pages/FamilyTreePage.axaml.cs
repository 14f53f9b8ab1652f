using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using CritterFolio.DataModels;
using CritterFolio.Services;
using Path = Avalonia.Controls.Shapes.Path;

namespace CritterFolio.Pages;

public partial class FamilyTreePage : Page
{
    private Critter _critter;
    private Dictionary<int, Critter> _critters =  new Dictionary<int, Critter>();
    
    public FamilyTreePage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Stores the critter whose tree is shown; nothing is drawn until Refresh runs.
    /// </summary>
    public void Init(Critter critter)
    {
        _critter = critter;
    }

    public override void Refresh()
    {
        RebuildCritterDict();
    }

    /// <summary>
    /// Loads every critter, finds the parents by this critter's parent ids and the children by
    /// matching their parent ids back to it, then writes the names onto the page; returns early if
    /// Init has not set a critter.
    /// </summary>
    private async void RebuildCritterDict()
    {
        if (_critter == null) return;
        // Child cards are appended below, so old ones are removed first to keep a refresh from
        // stacking them twice.
        ChildStack.Children.Clear();

        var all = await DatabaseService.GetAllCritters();
        var mother = all.FirstOrDefault(c => c.Id == _critter.MotherId);
        var father = all.FirstOrDefault(c => c.Id == _critter.FatherId);
        // A child whose mother and father ids both match is still listed once, because Where
        // checks each record a single time.
        var children = all.Where(c => c.MotherId == _critter.Id || c.FatherId == _critter.Id).ToList();
        
        // A parent id with no matching record falls back to the placeholder text.
        var motherName = mother?.Name ?? "Not Set";
        var fatherName = father?.Name ?? "Not Set";

        MotherName.Text = $"[Mother]\n{motherName}";
        FatherName.Text = $"[Father]\n{fatherName}";
        CritterName.Text = _critter.Name;

        foreach (var child in children)
        {
            var card = new Border { Classes = { "critter-card", "child" }, Child = new TextBlock { Text = $"[Child]\n{child.Name}" } };
            ChildStack.Children.Add(card);
        }
    }

}
