/*
 * Maps one critter to a row of the Critters table, and SQLite assigns Id on insert.
 */
using System;
using SQLite;

namespace CritterFolio.DataModels;

[Table("Critters")]
public class Critter
{

    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    /// <summary>
    /// Parent links hold another critter's Id; the default 0 matches no stored row.
    /// </summary>
    public int FatherId { get; set; }
    public int MotherId { get; set; }

    public string ProfileImagePath { get; set; } = string.Empty;
    public string Name { get; set; } = "New Critter";
    public Gender Gender { get; set; } = Gender.Female;
    public DateTime DateOfBirth { get; set; } = DateTime.Today;
    public string Notes { get; set; } = string.Empty;
}

public enum Gender { Female, Male}
