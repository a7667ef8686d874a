/*
 * Switches a VehicleController's ground material manager between the first GroundMaterialManager
 * found in the scene and none.
 */
using UnityEngine;
using EVP;

public static class VehicleControllerHelper
{
    public static void SetGroundMaterialManager(this VehicleController controller, bool value)
    {
        if (value)
        {
            // FindObjectOfType returns null when no active GroundMaterialManager exists, so
            // enabling can still leave the field null.
            controller.m_groundMaterialManager = Object.FindObjectOfType<GroundMaterialManager>();
        }
        else
        {
            controller.m_groundMaterialManager = null;
        }
    }
}
