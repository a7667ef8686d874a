/*
 * Holds one set of vehicle tuning values and, when ApplyAll is called, copies them onto every
 * EVP.VehicleController in vehicles. Values are grouped behind apply flags, and only groups whose
 * flag is set are written, so unflagged groups keep each vehicle's own settings. Nothing here runs
 * by itself; a caller must invoke the public virtual ApplyAll.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

///
/// MassiveCarEditor.
///
public class MassiveCarEditor : MonoBehaviour
{
    /////////////////////////////////////////////////////////////////////////////////
    // METHODS
    /////////////////////////////////////////////////////////////////////////////////

    #region Methods
    public virtual void ApplyAll()
    {
        // vehicles must be assigned; entries are processed in array order, and a null array or
        // entry makes the loop throw.
        foreach (EVP.VehicleController item in vehicles)
        {
            if (applyMass)
            {
                // Mass goes to the Rigidbody, so each vehicle needs one on the same GameObject for
                // GetComponent to return it.
                item.GetComponent<Rigidbody>().mass = mass;
            }
            if (applyCOM)
            {
                // The mode is switched to Parametric before position and height offset are
                // written.
                item.centerOfMassMode = EVP.VehicleController.CenterOfMassMode.Parametric;
                item.centerOfMassPosition = centerOfMassPosition;
                item.centerOfMassHeightOffset = centerOfMassHeightOffset;
            }
            if (applySpeed)
            {
                item.maxSpeedForward = maxSpeedForward;
                item.maxSpeedReverse = maxSpeedReverse;
            }
            if (applyBehaiviour)
            {
                item.tireFriction = tireFriction;
                item.antiRoll = antiRoll;
                // rollingResistance is written with the behaviour group even though it is declared
                // under applyDrags, so applyDrags alone does not change it.
                item.rollingResistance = rollingResistance;
                item.maxSteerAngle = maxSteerAngle;
            }
            if (applyDrags)
            {
                item.aeroDrag = aeroDrag;
                item.aeroDownforce = aeroDownforce;
            }
            if (applyBalances)
            {
                item.driveBalance = driveBalance;
                item.brakeBalance = brakeBalance;
                item.tireFrictionBalance = tireFrictionBalance;
                item.aeroBalance = aeroBalance;
                item.handlingBias = handlingBias;
            }
            if (applyMotor)
            {
                item.maxDriveForce = maxDriveForce;
                item.forceCurveShape = forceCurveShape;
                item.maxDriveSlip = maxDriveSlip;
                item.driveForceToMaxSlip = driveForceToMaxSlip;
            }
            if (applyDrivingAids)
            {
                item.tractionControl = tractionControl;
                item.tractionControlRatio = tractionControlRatio;
                item.brakeAssist = brakeAssist;
                item.brakeAssistRatio = brakeAssistRatio;
                item.steeringLimit = steeringLimit;
                item.steeringLimitRatio = steeringLimitRatio;
                item.steeringAssist = steeringAssist;
                item.steeringAssistRatio = steeringAssistRatio;
            }
        }
    }
    #endregion


    /////////////////////////////////////////////////////////////////////////////////
    // PARAMETERS
    /////////////////////////////////////////////////////////////////////////////////

    [Header("Rigidbody Settings")]
    public bool applyMass;

    public float mass = 1200f;

    [Header("COM Settings")]
    [Space(5f)]
    public bool applyCOM;


    /// <summary>
    /// Range attributes bound only the inspector sliders, not values set from code;
    /// FormerlySerializedAs lets Unity load data stored under the name position into this field.
    /// </summary>
    [Range(0.1f, 0.9f)]
    [FormerlySerializedAs("position")]
    public float centerOfMassPosition = 0.5f;

    [Range(-1f, 1f)]
    [FormerlySerializedAs("height")]
    public float centerOfMassHeightOffset;

    /// <summary>
    /// FormerlySerializedAs on applySpeed loads data stored under maxSpeed into this flag, not into
    /// maxSpeedForward.
    /// </summary>
    [Header("Vehicle Setup")]
    [Space(5f)]
    [FormerlySerializedAs("maxSpeed")]
    public bool applySpeed;


    public float maxSpeedForward = 27.78f;

    public float maxSpeedReverse = 12f;

    public bool applyBehaiviour;



    [Range(0f, 3f)]
    public float tireFriction = 1f;

    [Range(0f, 1f)]
    public float antiRoll = 0.2f;

    [Range(0f, 89f)]
    public float maxSteerAngle = 35f;

    public bool applyDrags;



    [Range(0f, 1f)]
    public float rollingResistance = 0.05f;

    [Range(0f, 4f)]
    public float aeroDrag;

    [Range(0f, 2f)]
    public float aeroDownforce = 1f;

    [Header("Vehicle Balance")]
    [Space(5f)]
    public bool applyBalances;



    [Range(0f, 1f)]
    public float driveBalance = 0.5f;

    [Range(0f, 1f)]
    public float brakeBalance = 0.5f;

    /// <summary>
    /// This slider is narrower, 0.3 to 0.7, than the 0 to 1 of the other balances.
    /// </summary>
    [Range(0.3f, 0.7f)]
    public float tireFrictionBalance = 0.5f;

    [Range(0f, 1f)]
    public float aeroBalance = 0.5f;

    [Range(0f, 1f)]
    public float handlingBias = 0.5f;

    [Header("Motor")]
    [Space(5f)]
    public bool applyMotor;



    public float maxDriveForce = 2000f;

    /// <summary>
    /// The range excludes exactly 0 and 1.
    /// </summary>
    [Range(0.0001f, 0.9999f)]
    public float forceCurveShape = 0.5f;

    public float maxDriveSlip = 4f;

    public float driveForceToMaxSlip = 1000f;

    [Header("Driving Aids")]
    public bool applyDrivingAids;

    /// <summary>
    /// Driving-aid fields load data stored under the tc, abs and esp names given in their
    /// FormerlySerializedAs attributes.
    /// </summary>
    [FormerlySerializedAs("tcEnabled")]
    public bool tractionControl;

    [Range(0f, 1f)]
    [FormerlySerializedAs("tcRatio")]
    public float tractionControlRatio = 1f;

    [FormerlySerializedAs("absEnabled")]
    public bool brakeAssist;

    [Range(0f, 1f)]
    [FormerlySerializedAs("absRatio")]
    public float brakeAssistRatio = 1f;

    [FormerlySerializedAs("espEnabled")]
    public bool steeringLimit;

    [Range(0f, 1f)]
    [FormerlySerializedAs("espRatio")]
    public float steeringLimitRatio = 0.5f;

    /// <summary>
    /// Unlike the other aid toggles, steeringAssist defaults to true, so applying driving aids
    /// turns it on unless it is changed.
    /// </summary>
    public bool steeringAssist = true;

    [Range(0f, 1f)]
    public float steeringAssistRatio = 0.5f;

    [Header("Vehicles")]
    [Space(5f)]
    public EVP.VehicleController[] vehicles;
}
