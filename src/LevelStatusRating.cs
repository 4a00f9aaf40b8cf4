/// <summary>
/// Ranks level progress; BronzeComplete reuses Complete's value 2, so the two names compare equal.
/// </summary>
public enum LevelStatusRating
{
    Inaccessible = 0,
    NotComplete = 1, 
    Complete = 2,
    BronzeComplete = Complete, 
    SilverComplete = 3, 
    GoldComplete = 4
}
