/*
 * A challenge placed in the world. Init links it to its manager, the gameplay and the player car,
 * then passes them on to its trigger. Play clears the credit result, records the play mode and
 * calls Activate(false) on the trigger; Exit calls Activate(true) on it. ComputePriceAndRewards
 * sets leveledPrice and leveledReward, and subclasses override it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Challenge : MonoBehaviour
{
    // -------------------------------------------------------------------
    // Public Members
    // -------------------------------------------------------------------

    [Header("General")]
    public ChallengeType type = ChallengeType.Race;
    public int price = 100;
    public ChallengeTrigger trigger;
    public ChallengeManager challengeManager
    {
        get;
        set;
    }
    public Gameplay gameplay
    {
        get;
        private set;
    }
    public Car playerCar
    {
        get;
        private set;
    }

    public ChallengePlayMode playMode
    {
        get;
        private set;
    }
    /// <summary>
    /// Play resets updateCredits and earnedCredits. ChallengeManager.Exit reads them to decide
    /// whether to pay credits in Compete mode.
    /// </summary>
    public bool updateCredits
    {
        get;
        set;
    }
    public int earnedCredits
    {
        get;
        set;
    }

    // -------------------------------------------------------------------
    // Enum Definition
    // -------------------------------------------------------------------

    public enum ChallengeType
    {
        Race
    }

    public enum ChallengePlayMode
    {
        Compete,
        Practice
    }

    // -------------------------------------------------------------------
    // Public Methods
    // -------------------------------------------------------------------

    public void Init(ChallengeManager challengeManager, Gameplay gameplay)
    {
        this.gameplay = gameplay;
        // The player car is read from gameplay at Init time, so it must already be set when Init
        // runs.
        this.playerCar = gameplay.playerCar;
        this.challengeManager = challengeManager;
        trigger.Init(challengeManager, this, playerCar);
    }

    public virtual void Play(ChallengePlayMode playMode)
    {
        // Cleared so a result from an earlier run is not paid again.
        updateCredits = false;
        earnedCredits = 0;
        this.playMode = playMode;
        trigger.Activate(false);
    }

    public virtual void Exit()
    {
        trigger.Activate(true);
    }
    #region IMPLEMENTED IN SUBCLASSES
    public virtual void ComputePriceAndRewards()
    {
        // The base rule with price 100 gives a price of 100 and a reward of 200.
        leveledReward = price * 2;
        leveledPrice = price;
    }

    /// <summary>
    /// ChallengeManager.Init assigns this as the 0-based position among Race challenges; the panel
    /// shows it 1-based.
    /// </summary>
    public int index
    {
        get;
        set;
    }

    public int leveledReward
    {
        get;
        protected set;
    }

    public int leveledPrice
    {
        get;
        protected set;
    }
    #endregion
}
