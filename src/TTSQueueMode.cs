/// <summary>
/// Defines two queue modes with fixed values: Flush is zero and Add is one.
/// </summary>
public enum TTSQueueMode
{
    Flush = 0,
    Add = 1
}
