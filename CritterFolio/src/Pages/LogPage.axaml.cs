/*
 * Shows the text of log.txt from the application's base directory each time the page refreshes;
 * when the file is missing, the box keeps its previous text.
 */
using System;
using System.IO;
using Avalonia.Controls;

namespace CritterFolio.Pages;

public partial class LogPage : Page
{
    public LogPage()
    {
        InitializeComponent();
    }

    public override void Refresh()
    {
        string filePath = Path.Combine(AppContext.BaseDirectory, "log.txt");
        if (!File.Exists(filePath))
        {
            return;
        }

        string logContents = File.ReadAllText(filePath);
        OutputBox.Text = logContents;
    }
}
