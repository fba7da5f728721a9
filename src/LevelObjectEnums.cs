/// <summary>
/// Faction and type tags each level object reports through overrides.
/// </summary>
public enum LevelObjectFaction
{
    Unknown = 0,
    Human = 1,
    Zombie = 2,
}

public enum LevelObjectType
{
    Unknown = 0,
    Player = 1,
    Tower = 2,
    Wall = 3,
    Knight = 4,
    Zombie = 5,
    GraveStone = 6,
}
