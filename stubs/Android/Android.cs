// Stand-in for the Android SDK: only what MainActivity.cs and Resource.cs call, with the device's
// SDK level and granted permissions kept as plain values.
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Label { get; set; }
        public string? Theme { get; set; }
        public string? Icon { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity
    {
        /// <summary>
        /// What the user has allowed; nothing is granted by itself.
        /// </summary>
        public static readonly HashSet<string> GrantedPermissions = new();

        public static readonly List<string[]> RequestedPermissions = new();

        /// <summary>
        /// What the system calls to start the activity.
        /// </summary>
        public void PerformCreate(Bundle? savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle? savedInstanceState)
        {
        }

        public virtual void OnBackPressed()
        {
        }

        public Permission CheckSelfPermission(string permission) =>
            GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>
        /// Only records the request and prints it. On Android a system dialog would appear and a
        /// result callback would follow; here neither happens, and grants come only from
        /// GrantedPermissions.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            RequestedPermissions.Add(permissions);
            Console.WriteLine($"Permissions requested ({requestCode}): {string.Join(", ", permissions)}");
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Settable here, defaulting to 34; on Android the value is read-only and comes from
            /// the device.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.UpsideDownCake;
        }
    }

    public enum BuildVersionCodes
    {
        Tiramisu = 33,
        UpsideDownCake = 34
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
        UiMode = 0x200
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string ReadMediaVideo = "android.permission.READ_MEDIA_VIDEO";
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant
    {
    }
}
