using System;
using System.IO;

namespace CritterFolio.Services;

public static class Logger
{
    /// <summary>
    /// Appends a timestamped line to log.txt beside the executable, where LogPage reads it.
    /// </summary>
    public static void LogToFile(string message)
    {
        File.AppendAllText(Path.Combine(AppContext.BaseDirectory, "log.txt"),
            $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}{Environment.NewLine}");
    }
}
