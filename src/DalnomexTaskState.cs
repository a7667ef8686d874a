/// <summary>
/// Init is 0, so an unset state reads Init; Done, Cancelled and Error follow Running.
/// </summary>
public enum DalnomexTaskState
{
    Init,
    Running,
    Done,
    Cancelled,
    Error
}
