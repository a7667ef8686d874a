/*
 * Simple progress overlay. Show sets the fill and activates the object, Hide deactivates it, and
 * OnEnable moves it to last sibling so it draws above the rest. Its methods are virtual so
 * subclasses can extend them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionLoadingPanel : MonoBehaviour
{
    public Image progressBarImage;
    public Text labelText;

    public float progressBarValue
    {
        get
        {
            if (progressBarImage != null)
            {
                return progressBarImage.fillAmount;
            }
            // With no image assigned, the getter reports 1 and the setter does nothing.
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

    protected virtual void OnEnable()
    {
        transform.SetAsLastSibling();
    }

    public virtual void Show(float progressBarValue)
    {
        if (progressBarImage != null)
        {
            // Unlike the property setter, Show writes fillAmount without Clamp01.
            progressBarImage.fillAmount = progressBarValue;
        }
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
