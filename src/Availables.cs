/*
 * Tells whether a value equals, ignoring case, any comma-separated entry in segments; entries are
 * not trimmed.
 */
using System;
using System.Linq;

[Serializable]
public class Availables {
	
	public string segments;
	
	public bool Exits(string value)
	{
		if(segments.IsNullOrEmpty())
		{
			return false;
		}
		var entries = segments.ToLower().Split(',');
		return entries.Contains(value.ToLower());
	}
}
