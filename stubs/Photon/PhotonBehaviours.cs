// Stand-in for Photon PUN's Photon.MonoBehaviour and Photon.PunBehaviour (classic API): base classes
// giving the PhotonView of the GameObject, and the overridable PUN callback the game's scripts use.
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
		{
		}
	}
}
