/// <summary>
/// Identifies sounds by name; its three values carry no explicit numbers, so they are 0 to 2.
/// </summary>
public enum SoundName
{
    ButtonClick,
    Reward,
    CountDown,
}
