/*
 * Coordinates all challenges in the world. Init prepares the panel, counts and numbers the Race
 * challenges, and initialises each one. Triggers report when the player enters or leaves. The
 * state machine (None, ShowingPanel, PlayingChallenge) ignores new entries while a challenge is
 * being played. Play saves the car's pose, deactivates the other challenges and starts the active
 * one; Exit ends it, pays any earned credits and reactivates challenges. TriggerChallengeEnter
 * must have set active before Play or Exit use it.
 */
using System.Linq;
using UnityEngine;

public class ChallengeManager : MonoBehaviour
{
    // -------------------------------------------------------------------
    // Public Members
    // -------------------------------------------------------------------

    public ChallengePanel panel;
    public Challenge[] challenges;
    public ChallengeLoadingPanel loadingPanel;

    /// <summary>
    /// Set in Init and shown by the panel as the denominator, for example 2/5.
    /// </summary>
    public int challengeRaceCount {
        get {
            return _challengeRaceCount;
        }
    }

    /// <summary>
    /// Set when a trigger is entered and cleared by TriggerChallengeExit.
    /// </summary>
    public Challenge active {
        get;
        private set;
    }

    #region Private Members
    int _challengeRaceCount;
    ChallengeState challengeState;
    Gameplay gameplay;
    /// <summary>
    /// lastPosition and lastRotation are saved in Play and used by RestoreInitialCarState.
    /// </summary>
    Vector3 lastPosition;
    Quaternion lastRotation;
    #endregion

    // -------------------------------------------------------------------
    // Enum Definition
    // -------------------------------------------------------------------

    enum ChallengeState {
        None,
        ShowingPanel,
        PlayingChallenge
    }

    // -------------------------------------------------------------------
    // Unity delegate methods
    // -------------------------------------------------------------------

    void Awake() {
        // Closed on Awake so the loading panel starts hidden.
        loadingPanel.Close();
    }

    void OnDestroy() {
        if (panel) {
            Destroy(panel.gameObject);
        }
    }

    // -------------------------------------------------------------------
    // Public Methods
    // -------------------------------------------------------------------

    public void Init(Gameplay gameplay) {
        panel.Init(this);
        panel.Hide();

        _challengeRaceCount = challenges.Count(c => c.type == Challenge.ChallengeType.Race);

        // Only Race challenges get an index and Init here. Three races get indexes 0, 1 and 2 in
        // array order.
        Challenge[] races = challenges.Where(c => c.type == Challenge.ChallengeType.Race).ToArray();
    
        for (int i = 0; i < _challengeRaceCount; i++) {
            races[i].index = i;
            races[i].Init(this, gameplay);
        }
        this.gameplay = gameplay;
        challengeState = ChallengeState.None;
    }
    	
    public void TriggerChallengeEnter(ChallengeTrigger trigger) {
        // Entries are ignored during play, so driving through another trigger mid-race does not
        // replace the active challenge.
        if (challengeState == ChallengeState.PlayingChallenge)
            return;
        challengeState = ChallengeState.ShowingPanel;
        active = trigger.challenge;
        panel.Show(true);
    }

    public void TriggerChallengeExit(ChallengeTrigger trigger) {
        challengeState = ChallengeState.None;
        active = null;
        panel.Hide(true);
    }

    public void Play(Challenge.ChallengePlayMode playMode) {
        // The pose is captured before the challenge moves the car, so it can be restored after the
        // challenge.
        lastPosition = gameplay.playerCar.transform.position;
        lastRotation = gameplay.playerCar.transform.rotation;
        ActivateChallenges(active, false);
        active.Play(playMode);
        challengeState = ChallengeState.PlayingChallenge;
        AdManager.HideOrDestroyBanner();
    }

    public void Exit() {
        active.Exit();
        // Credits are paid only in Compete mode and only when the challenge set updateCredits.
        if (active.playMode == Challenge.ChallengePlayMode.Compete && active.updateCredits) {
            panel.AddCredits(active.earnedCredits);
        }
        // This clears active, so all reads of active come before it.
        TriggerChallengeExit(active.trigger);
        // active is already null here, so every challenge in the array is reactivated, including
        // the one just played.
        ActivateChallenges(active, true);
        AdManager.LoadOrShowBanner();
        panel.ShowAd();
    }

    public void RestoreInitialCarState() {
        gameplay.playerCar.ResetCar(lastPosition, lastRotation);
    }

    // -------------------------------------------------------------------
    // Private Methods
    // -------------------------------------------------------------------
    void ActivateChallenges(Challenge active, bool value) {
        // Every challenge except the one passed in is switched.
        for (int i = 0; i < challenges.Length; i++) {
            if (challenges[i] != active) {
                challenges[i].Activate(value);
            }
        }
    }
}
