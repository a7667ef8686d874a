/*
 * Reports drivers passing a track trigger: Start makes the collider a trigger, and each entering
 * collider is searched upward, then downward, for a RaceDriver before onEnter fires with it and
 * this split.
 */
using UnityEngine;

public class RaceTrackSplit : MonoBehaviour
{
    [System.Serializable]
    public class RaceTrackSplitEvent : UnityEngine.Events.UnityEvent<RaceDriver,RaceTrackSplit>{};
    public RaceTrackSplit next { get; set; }
    public Collider coll;
    public RaceTrackSplitEvent onEnter;
    private void Start()
    {

        coll.isTrigger = true;
    }
    private void OnTriggerEnter(Collider other)
    {
        var driver = other.GetComponentInParent<RaceDriver>();
        if (!driver){
            driver = other.GetComponentInChildren<RaceDriver>();
        }
        if (driver){
            onEnter.Invoke (driver,this);
        }
    }
}
