namespace CritterFolio;

public static class Sys
{
    /// <summary>
    /// The main view that holds the page stack; set when it is created.
    /// </summary>
    public static MainView? Navigation { get; set; }
}
