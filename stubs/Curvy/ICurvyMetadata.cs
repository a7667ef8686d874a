// Stand-in for Curvy's ICurvyMetadata (spline plug-in): base of src's ICurvyInterpolatableMetadata.
namespace FluffyUnderware.Curvy
{
	public interface ICurvyMetadata
	{
	}
}

// Curvy's utilities namespace: imported by the game's scripts, nothing in it is used.
namespace FluffyUnderware.Curvy.Utils
{
}
