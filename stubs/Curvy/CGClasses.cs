// Stand-in for Curvy's generator classes (spline plug-in, FluffyUnderware.Curvy.Generator): named by
// src's generator interfaces only; plain.
using UnityEngine;

namespace FluffyUnderware.Curvy.Generator
{
	public class CGData
	{
	}

	public class CGDataRequestParameter
	{
	}

	public class CGModule : MonoBehaviour
	{
	}

	public class CGModuleInputSlot
	{
	}

	public class CGModuleOutputSlot
	{
	}
}
