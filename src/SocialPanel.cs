/*
 * Shows rate-us until it is marked done, then contact-us instead. Visibility is set only in Awake,
 * so a rate-us click takes effect at the next Awake.
 */
using UnityEngine;

public class SocialPanel : MonoBehaviour
{

    public RectTransform rateUs;
    public RectTransform contactUs;

    void Awake()
    {
        rateUs.gameObject.SetActive(!PlayerPrefsObject.rateUsDone());
        contactUs.gameObject.SetActive(PlayerPrefsObject.rateUsDone());
    }

    public virtual void RateUs_OnBeforeClick()
    {
        PlayerPrefsObject.rateUsDone( true );
    }

    public virtual void Facebook_OnBeforeClick()
    {

    }

    public virtual void YouTube_OnBeforeClick()
    {

    }

    public virtual void ContactUs_OnBeforeClick()
    {

    }
}
