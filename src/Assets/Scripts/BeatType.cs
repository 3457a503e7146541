/// <summary>
/// Beat kinds as power-of-two bit values, so one mask can combine several.
/// </summary>
public enum BeatType
{
    None = 0,
    OffBeat = 1,
    OnBeat = 2,
    UpBeat = 4,
    DownBeat = 8
}
