/// <summary>
/// This interface is used as definition of custom callbacks for PUN. Preferably, implement them on MonoBehaviours.
/// </summary>
public interface IPunObservable
{
    /// <summary>Called by PUN several times per second, so that your script can write and read synchronization data for the PhotonView.</summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
