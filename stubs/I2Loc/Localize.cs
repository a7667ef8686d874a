// Stand-in for I2 Localization's Localize component (I2.Loc): the term modifications and the last main
// translation (none, as no translation table ships).
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public enum TermModification { DontModify, ToUpper, ToLower, ToUpperFirst, ToTitle }

		public static string MainTranslation;
	}
}
