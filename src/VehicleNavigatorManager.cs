/*
 * Spreads path updates over frames. Each registered VehicleAI is refreshed only once
 * Time.frameCount reaches its nextFrameNavManagerUpdate, and after a successful refresh its mark
 * moves ahead by the number of vehicles. SetVehicles staggers the first frames by index, so with 4
 * vehicles they start on frames f to f+3 and then update about every fourth frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleNavigatorManager : MonoBehaviour {
    private List<VehicleAI> vehicles;

    #region unity funcs
    private void Awake() {
        vehicles = new List<VehicleAI>();
    }

    public void SetVehicles(VehicleAI[] vehiclesAI) {
        for (int i = 0; i < vehiclesAI.Length; ++i) {
            vehiclesAI[i].nextFrameNavManagerUpdate = Time.frameCount + i;
            AddVehicle(vehiclesAI[i]);
        }
    }

    public void AddVehicle(VehicleAI vehicle) {
        vehicles.Add(vehicle);
    }

    public void RemoveVehicle(VehicleAI vehicle) {
        if (vehicles == null) return;
        if (!vehicles.Contains(vehicle)) return;
        vehicles.Remove(vehicle);
    }

    public void Clear() {
        vehicles.Clear();
    }

    private void Update() {
        for (int i = 0; i < vehicles.Count; ++i) {
            if (Time.frameCount < vehicles[i].nextFrameNavManagerUpdate) continue;
            // Destroyed entries are dropped, and i steps back so the vehicle that moves into this
            // index is not skipped.
            if (vehicles[i] == null) {
                vehicles.RemoveAt(i--);
                continue;
            }
            // A failed update leaves the frame mark unchanged, so the vehicle is retried next
            // frame.
            if (vehicles[i].UpdateDestination()) {
                vehicles[i].nextFrameNavManagerUpdate = Time.frameCount + vehicles.Count;
            }
        }
    }
    #endregion
}
