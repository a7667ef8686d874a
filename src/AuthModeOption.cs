/// <summary>
/// Options for authentication modes.
/// </summary>
public enum AuthModeOption
{
    /// <summary>
    /// Values are numbered explicitly, so reordering members keeps their integers.
    /// </summary>
    Auth = 0,
    AuthOnce = 1,
    AuthOnceWss = 2
}
