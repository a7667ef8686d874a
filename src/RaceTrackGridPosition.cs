using UnityEngine;

/// <summary>
/// Race track grid position.
/// </summary>
public class RaceTrackGridPosition : MonoBehaviour 
{
}
