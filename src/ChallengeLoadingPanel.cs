/*
 * Loading overlay built from a Fade component and an image fill that works as a progress bar. Show
 * and Hide start a fade in or out. When given a callback, they also register a listener on the
 * matching fade-finished event; the listener runs the callback and then removes itself, so it
 * fires once per call. Show holds the bar at 0 until its fade-in finishes, then jumps to the
 * requested progress.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChallengeLoadingPanel : MonoBehaviour
{
    // --------------------------------------------------------
    // General References
    // --------------------------------------------------------
    public Image progressBarImage;
    public Fade fade;

    private UnityAction callback;
    // -------------------------------------------------------------------
    // Unity delegates methods
    // -------------------------------------------------------------------

    void OnEnable()
    {
        // Moved to last sibling so it draws above the other UI under the same parent.
        transform.SetAsLastSibling();
    }

    public float progressBarValue
    {
        get
        {
            // With no image assigned, the getter reports 1 (complete) and the setter does nothing.
            if (progressBarImage != null)
            {
                return progressBarImage.fillAmount;
            }
            return 1f;
        }

        set
        {
            if (progressBarImage != null)
            {
                progressBarImage.fillAmount = Mathf.Clamp01(value);
            }
        }
    }

    public void Show(System.Action onFinishedFadeInCallback, float progress)
    {
        // The bar is reset here and only set to progress once the fade-in finishes.
        progressBarValue = 0f;

        if (onFinishedFadeInCallback != null)
        {
            // The lambda is kept in a field so it can refer to the exact delegate that was
            // registered and remove it.
            callback = () => { 
                progressBarValue = progress;
                onFinishedFadeInCallback();
                fade.onFinishedFadeIn.RemoveListener(callback);
            };
            fade.onFinishedFadeIn.AddListener(callback);
        }

        // The fade starts whether or not a callback was given.
        fade.FadeIn();
    }

    public void Hide(System.Action onFinishedFadeOutCallback)
    {
        if (onFinishedFadeOutCallback != null)
        {
            callback = () => { 
                onFinishedFadeOutCallback();
                fade.onFinishedFadeOut.RemoveListener(callback);
            };
            fade.onFinishedFadeOut.AddListener(callback);
        }

        fade.FadeOut();
    }

    public void Close()
    {
        this.Activate(false);
    }
}
