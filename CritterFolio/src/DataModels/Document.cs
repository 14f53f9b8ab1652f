/*
 * Maps one document reference, with its name, file path and description, to the Documents table,
 * linked to a critter by CritterId.
 */
using SQLite;

namespace CritterFolio.DataModels;

[Table("Documents")]
public class Document
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public int CritterId { get; set; }
    public string Name { get; set; } = "Document";
    public string Path { get; set; } = "";
    public string Description { get; set; } = "A Document";
}
