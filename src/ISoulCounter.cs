/// <summary>
/// Defines soul states and a contract for registering souls and counting active ones, in total or
/// per state.
/// </summary>
public enum SoulState
{
    Neutral,
    Collected,
    Saved,
    Damned
}

public interface ISoulCounter
{
    void Register(SoulCollectable soul);
    int TotalActiveSouls { get; }
    int CountForState(SoulState state);
}
