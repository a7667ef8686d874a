/*
 * A zone that reports the player car entering or leaving it to its ChallengeManager. Init supplies
 * the manager, the challenge and the player car. Awake turns the collider into a trigger.
 * IsPlayerCar looks for a Car in the collider's parents and then its children, and compares it
 * with the stored player car.
 */
using UnityEngine;

public class ChallengeTrigger : MonoBehaviour
{
    // -------------------------------------------------------------------
    // Public Members
    // -------------------------------------------------------------------
    public Car playerCar
    {
        get;
        set;
    }
    public ChallengeManager challengeManager
    {
        get;
        set;
    }
    public Challenge challenge
    {
        get;
        set;
    }

    public Collider trigger;

    // -------------------------------------------------------------------
    // Unity delegate methods
    // -------------------------------------------------------------------

    void Awake()
    {
        // As a trigger, the collider lets cars pass through and raises trigger events instead of
        // collisions.
        trigger.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Before Init, playerCar is null, so no car matches and nothing is reported.
        if (IsPlayerCar(other))
        {
            challengeManager.TriggerChallengeEnter(this);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (IsPlayerCar(other))
        {
            challengeManager.TriggerChallengeExit(this);
        }
    }

    bool IsPlayerCar(Collider coll)
    {
        // The collider may belong to a child object of the car, so parents are searched first,
        // then children.
        Car car = coll.GetComponentInParent<Car>();
        if (!car)
        {
            car = coll.GetComponentInChildren<Car>();
        }

        if (car && car == playerCar) {
            return true;
        }

        return false;
    }

    // -------------------------------------------------------------------
    // Public Methods
    // -------------------------------------------------------------------

    public void Init(ChallengeManager challengeManager, Challenge challenge, Car playerCar)
    {
        this.challengeManager = challengeManager;
        this.challenge = challenge;
        this.playerCar = playerCar;
    }
}
