/*
 * Carousel slot for one car: a button whose click event the garage subscribes to, with image
 * badges that show selection and lock or gift state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent (typeof (Button))]
public class GarageCarouselItem : MonoBehaviour {
    public Image selectedMarker;
    public Image locked;
    public Image canUnlock;
    public Image reward;
    public Image share;
    public Image selectable;

    private Button btn;

    public float width {
        get {
            return GetComponent<Button> ().rectTransform ().rect.width;
        }
    }

    public int index { get; set; }
    /// <summary>
    /// Set by Garage.InitCarousel: position is the centring offset, and normalizedPosition is the 0
    /// to 1 scroll value.
    /// </summary>
    public float position { get; set; }
    public float normalizedPosition { get; set; }

    /// <summary>
    /// Selection is not stored separately; it is the visibility of selectedMarker, which Awake
    /// hides so every item starts unselected.
    /// </summary>
    public bool selected {
        get {
            return selectedMarker.isActiveAndEnabled;
        }
        set {
            selectedMarker.Activate (value);
        }
    }

    public Button.ButtonClickedEvent onClick {
        get {
            return btn.onClick;
        }
    }

    private void Awake () {
        btn = GetComponent<Button> ();
        selectedMarker.Activate (false);
    }

    /// <summary>
    /// All five badges are reset first. An unlocked car shows only the selectable badge. Otherwise
    /// the locked badge appears for the Locked state, plus at most one of video gift, share gift or
    /// can-unlock, in that priority.
    /// </summary>
    public void SetIndicators (Car.GameState state, bool canUnlock, bool isVideoGift, bool isShareGift) {
        this.locked.Activate (false);
        this.canUnlock.Activate (false);
        this.reward.Activate (false);
        this.share.Activate (false);
        this.selectable.Activate (false);

        if (state != Car.GameState.Unlocked) {
            if (state == Car.GameState.Locked) {
                this.locked.Activate (true);
            }

            if (isVideoGift) {
                this.reward.Activate (isVideoGift);
            } else if (isShareGift) {
                this.share.Activate (isShareGift);
            } else if (canUnlock) {
                this.canUnlock.Activate (canUnlock);
            }
        } else {
            this.selectable.Activate (true);
        }
    }
}
