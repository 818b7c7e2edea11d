/// <summary>
/// The two looks of the fire trap.
/// </summary>
public enum FireState
{
    Small,
    Big
}
