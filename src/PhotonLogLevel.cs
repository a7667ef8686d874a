/// <summary>
/// Defines how much details are logged.
/// </summary>
public enum PhotonLogLevel
{
    /// <summary>Show only error messages. </summary>
    ErrorsOnly = 0,

    /// <summary>Logs some of the workflow.</summary>
    Informational = 1,

    /// <summary>Logs all per-message operations.</summary>
    Full = 2,
}
