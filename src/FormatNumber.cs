/*
 * Writes the number into the attached Text once at Start, formatted with the localization culture.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FormatNumber : MonoBehaviour
{
	public int number;
	public string format = "N0";
	private Text text;

	private void Start()
	{
		text = GetComponent<Text>();
		text.text = number.ToString(format, LocalizationHelper.cultureInfo);
	}
}
