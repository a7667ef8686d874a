/// <summary>
/// Byte keys 0 to 2 for encryption data parameters. EncryptionMode's explicit values 0 and 10 leave
/// a gap, so casting 1 gives no named member.
/// </summary>
public static class EncryptionDataParameters
{
    /// <summary>(byte) 0</summary>
    public const byte Mode = 0;
    /// <summary>(byte) 1</summary>
    public const byte Secret1 = 1;
    /// <summary>(byte) 2</summary>
    public const byte Secret2 = 2;
}

/// <summary>
/// Additional options for datagram encryption init.
/// </summary>
public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 10
}
