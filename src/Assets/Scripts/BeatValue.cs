/// <summary>
/// Beat lengths as plain sequential values starting after None, not bit flags.
/// </summary>
public enum BeatValue
{
    None = 0,
    QuarterBeat,
    HalfBeat,
    WholeBeat
}
