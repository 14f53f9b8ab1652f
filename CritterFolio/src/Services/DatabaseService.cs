/*
 * Static data access over one SQLite connection that the first call opens. Lazy holds a single
 * Task, so every caller awaits the same opening, which creates the folder and all three tables
 * before any query runs. Each method awaits that connection and then makes one sqlite-net call.
 * Critters, events and documents are linked only by the CritterId and parent Id values stored in
 * their rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CritterFolio.DataModels;
using SQLite;

namespace CritterFolio.Services;

/// <summary>
/// One SQLite file under the user's local application data folder; the tables are created on first use.
/// </summary>
public static class DatabaseService
{
    /// <summary>
    /// SpecialFolderOption.Create makes the base folder if it is absent. On Linux that base comes
    /// from XDG_DATA_HOME, which AndroidHostTests point at a temp folder.
    /// </summary>
    public static readonly string DataFolder =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CritterFolio");

    private static readonly Lazy<Task<SQLiteAsyncConnection>> Connection = new(Open);

    private static async Task<SQLiteAsyncConnection> Open()
    {
        Directory.CreateDirectory(DataFolder);
        var connection = new SQLiteAsyncConnection(Path.Combine(DataFolder, "critterfolio.db"));
        await connection.CreateTablesAsync<Critter, CritterEvent, Document>();
        return connection;
    }

    private static Task<SQLiteAsyncConnection> Db() => Connection.Value;

    public static async Task<List<Critter>> GetAllCritters() => await (await Db()).Table<Critter>().ToListAsync();

    /// <summary>
    /// The insert sets the new row's Id on the critter.
    /// </summary>
    public static async Task AddCritter(Critter critter) => await (await Db()).InsertAsync(critter);

    /// <summary>
    /// Throws when no critter has that name.
    /// </summary>
    public static async Task<Critter> GetCritter(string name) => await (await Db()).GetAsync<Critter>(c => c.Name == name);

    public static async Task UpdateCritter(Critter critter) => await (await Db()).UpdateAsync(critter);

    public static async Task<List<CritterEvent>> GetEvents(int critterId) =>
        await (await Db()).Table<CritterEvent>().Where(e => e.CritterId == critterId).ToListAsync();

    public static async Task AddEvent(CritterEvent critterEvent) => await (await Db()).InsertAsync(critterEvent);

    public static async Task UpdateEvent(CritterEvent critterEvent) => await (await Db()).UpdateAsync(critterEvent);

    public static async Task DeleteEvent(CritterEvent critterEvent) => await (await Db()).DeleteAsync(critterEvent);

    public static async Task<List<Document>> GetDocuments(int critterId) =>
        await (await Db()).Table<Document>().Where(d => d.CritterId == critterId).ToListAsync();

    public static async Task AddDocument(Document document) => await (await Db()).InsertAsync(document);

    /// <summary>
    /// Takes the primary key, while DeleteEvent takes the whole object.
    /// </summary>
    public static async Task DeleteDocument(int id) => await (await Db()).DeleteAsync<Document>(id);

    /// <summary>
    /// Empties the rows but keeps the tables; the tests call it to start from a known state.
    /// </summary>
    public static async Task ClearAllTables()
    {
        var db = await Db();
        await db.DeleteAllAsync<Critter>();
        await db.DeleteAllAsync<CritterEvent>();
        await db.DeleteAllAsync<Document>();
    }
}
