using UnityEngine;

/// <summary>
/// Vehicle target AI.
/// </summary>
public class VehicleTargetAI : VehicleAI
{
    #region variables

    [Header("Target AI Settings")]
    public Transform target;

    #endregion

    #region mono

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    #endregion

    #region AI

    public override bool UpdateDestination()
    {
        // Setting start here starts the AI at once, with no StartAI call or startOnAwake needed.
        if (!start)
        {
            start = true;
        }

        if (target != null)
        {
            destination = target.position;
        }
        else
        {
            // With no target the car heads to the world origin.
            destination = Vector3.zero;
        }

        return base.UpdateDestination();
    }

    #endregion
}
