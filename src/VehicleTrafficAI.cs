/*
 * Declares empty Start and Update methods, so attaching it changes nothing at runtime.
 */
using UnityEngine;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Utils;

public class VehicleTrafficAI : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
