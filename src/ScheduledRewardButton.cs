/*
 * Runs a repeatable timed reward. The last claim time and the claim count live in PlayerPrefs
 * under the two configured keys, and the payout grows with each claim. LoadPlayerPrefs derives the
 * button state, payout and remaining count from those values. Save refreshes the clock through
 * AppManager, rechecks the wait, stores the new claim and fires onSucceed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScheduledRewardButton : MonoBehaviour
{
    [System.Serializable]
    public class ScheduledRewardButtonEvent : UnityEngine.Events.UnityEvent<ScheduledRewardButton,int> { };
    [Header("UI")]
    public Button button;
    public Text remainingText;
    public Text rewardText;

    /// <summary>
    /// Buttons that share these keys share one schedule and one count.
    /// </summary>
    [Header("Player Prefs")]
    [Space(5)]
    [UnityEngine.Serialization.FormerlySerializedAs("Last Date Key")]
    public string ppKeyLastDateDailyReward;
    [UnityEngine.Serialization.FormerlySerializedAs("Rewards Count Key")]
    public string ppKeyRewardCount;

    public ScheduledRewardButtonEvent onSucceed;

    [Header("Config")]
    [Space(5)]
    public int limit = 10;
    public int startReward = 1000;
    public int increment = 100;
    public int hours = 24;

    public DateTime lastDate { get; protected set; }
    public int count { get; protected set; }
    public int remaining { get; protected set; }
    public int currentReward { get; protected set; }
    public virtual bool allowed
    {
        get
        {
            // Strictly more than hours must pass; with hours at 24, a claim exactly 24 hours later
            // is still refused. No claim is allowed once count reaches limit.
            double passedHours = (AppManager.now - lastDate).TotalHours;
            return passedHours > hours && count < limit;
        }
    }

    protected virtual void Start()
    {
        LoadPlayerPrefs();
    }

    protected virtual void LoadPlayerPrefs()
    {
        lastDate = PlayerPrefsHelper.GetDateTime(ppKeyLastDateDailyReward, SystemHelper.minDateTime);
        count = PlayerPrefsHelper.GetInt(ppKeyRewardCount, 0);
        button.interactable = allowed;
        remaining = limit - count;
        // With startReward 1000 and increment 100, a count of 3 pays 1300 and shows 7 remaining
        // out of a limit of 10.
        currentReward = startReward + (count * increment);
        rewardText.text = string.Format("{0}", currentReward);
        remainingText.text = remaining.ToString();
    }
    public virtual void Save(Action<bool> callback)
    {
        AppManager.RefreshNow(delegate ()
        {
            // The wait is rechecked against the refreshed time, and a refused claim reloads the
            // stored state so the button matches it.
            if (!allowed) { if (callback != null) callback(false); LoadPlayerPrefs(); return; }
            lastDate = AppManager.now;
            PlayerPrefsHelper.SetDateTime(ppKeyLastDateDailyReward, lastDate);
            count = PlayerPrefsHelper.GetInt(ppKeyRewardCount, 0);
            count++;
            PlayerPrefsHelper.SetInt(ppKeyRewardCount, count);
            if (button.interactable) button.interactable = false;
            if (callback != null) callback(true);
            // Invoked before the reload, so listeners get this claim's payout, 1300 in the
            // example, after which the button shows 1400.
            onSucceed.Invoke(this, currentReward);
            LoadPlayerPrefs();
        });

    }
}
