/*
 * Maps one dated event to a row of the Events table, tied to a critter through CritterId.
 */
using System;
using SQLite;

namespace CritterFolio.DataModels;

[Table("Events")]
public class CritterEvent
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public int CritterId { get; set; }
    public string Name { get; set; } = "New Event";
    public DateTime DateTime { get; set; }  = DateTime.Now;
    public string Description { get; set; } = "New Event";
}
