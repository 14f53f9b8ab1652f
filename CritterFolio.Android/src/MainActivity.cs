/*
 * Android launcher activity that hosts the Avalonia App, adds the Inter font to its builder, asks
 * for media read permissions at startup and sends the hardware back button to the app's own page
 * navigation. Back pops one page at a time; on the last page a single-view app exits the process.
 */
using Android.App;
using Android.Content.PM;
using Avalonia;
using Avalonia.Android;
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Content;

namespace CritterFolio.Android;

/// <summary>
/// The activity handles these configuration changes itself, so rotating the device or switching
/// dark mode does not recreate the activity.
/// </summary>
[Activity(
    Label = "CritterFolio.Android",
    Theme = "@style/MyTheme.NoActionBar",
    Icon = "@drawable/icon",
    MainLauncher = true,
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode)]
public class MainActivity : AvaloniaMainActivity<App>
{
    protected override AppBuilder CustomizeAppBuilder(AppBuilder builder)
    {
        return base.CustomizeAppBuilder(builder)
            .WithInterFont();
    }
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
       RequestStorageAccess();
    }
    /// <summary>
    /// Base is never called, so back never finishes the activity by default. If Sys.Navigation is
    /// null, the else branch's null-conditional call does nothing. On the last page under a
    /// lifetime that is not single-view, nothing happens either.
    /// </summary>
    public override void OnBackPressed()
    {
        // Call the Avalonia navigation logic

        if(Sys.Navigation is not null
        && Sys.Navigation.IsLastPage())
        {   
            // check if it is a single-view application lifetime
            if(Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.ISingleViewApplicationLifetime)
            {
                System.Environment.Exit(0);
                return;
            }
        }
        else
        {
            // pop back logically
            Sys.Navigation?.PopPage();
        }
    }
    public void RequestStorageAccess()
    {
        // Determine permissions required based on SDK version
        string[] requiredPermissions;

        // Android 13 (API 33) replaces READ_EXTERNAL_STORAGE with separate permissions for each
        // media type.
        if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu) // Android 13+
        {
            requiredPermissions = new[]
            {
            global::Android.Manifest.Permission.ReadMediaImages, // READ_MEDIA_IMAGES
            global::Android.Manifest.Permission.ReadMediaVideo   // READ_MEDIA_VIDEO
        };
        }
        else
        {
            requiredPermissions = new[]
            {
             global::Android.Manifest.Permission.ReadExternalStorage // Legacy storage
        };
        }

        // Filter out permissions already granted
        List<string> missingPermissions = new();
        foreach (var perm in requiredPermissions)
        {
            if (CheckSelfPermission(perm) != global::Android.Content.PM.Permission.Granted)
            {
                missingPermissions.Add(perm);
            }
        }

        // If any missing permissions, request them
        if (missingPermissions.Count > 0)
        {
            RequestPermissions(missingPermissions.ToArray(), 1000); // 1000 is the request code
        }
    }
}
