/*
 * Shows a critter's profile picture and name on a button and forwards button clicks through
 * Clicked. Init must be called to set Critter and fill in the image and label.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using CritterFolio.DataModels;

namespace CritterFolio.Controls;

public partial class ProfileButton : UserControl
{
    public event EventHandler? Clicked;
    public Critter Critter { get; private set; }

    public ProfileButton()
    {
        InitializeComponent();

        MainButton.Click += (sender, args) => { Clicked?.Invoke(sender, args); };
    }

    public void Init(Critter critter)
    {
        Critter = critter;

        // A path that fails to load as a bitmap leaves the current image unchanged.
        try
        {
            var bitmap = new Bitmap(critter.ProfileImagePath);
            ProfileImage.Source = bitmap;
        }
        catch (Exception)
        {
        }

        ProfileNameLabel.Content = string.IsNullOrEmpty(critter.Name) ? "New Critter" : critter.Name;
    }
}
