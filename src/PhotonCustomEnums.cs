/// <summary>Options of synchronization that can be set for PhotonView independently.</summary>
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

/// <summary>Options for optimized reliable-delta-compressed synchronization. Only affects "this user's" PhotonViews that are set to ViewSynchronization.ReliableDeltaCompressed</summary>
public enum OnSerializeTransform { OnlyPosition, OnlyRotation, OnlyScale, PositionAndRotation, All }

/// <summary>Options for optimized reliable-delta-compressed synchronization. Only effects "this user's" PhotonViews that are set to ViewSynchronization.ReliableDeltaCompressed</summary>
public enum OnSerializeRigidBody { OnlyVelocity, OnlyAngularVelocity, All }


// internal use:
enum JoinType
{
    /// <summary>
    /// Members count up from 0 here to 3 for JoinOrCreateRoom in declaration order, so inserting a
    /// member shifts every later integer. With no access modifier, this top-level enum is internal
    /// to its assembly.
    /// </summary>
    CreateRoom,
    JoinRoom,
    JoinRandomRoom,
    JoinOrCreateRoom
}
