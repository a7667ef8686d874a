/*
 * Drives the car garage screen: it picks which car to show on entry, spawns that car at a spawn
 * point and, when the garage is the active scene, builds a scrollable carousel of selectable cars.
 * It also keeps the unlock, gift, share and select buttons in step with the player's credits.
 * Awake reads the entry parameters from AppConst.garageScene and decides between Single and
 * Additive mode, which fixes whether carSettings, the carousel and the controls exist at all.
 * SetControls is the central refresh: credit changes, car swaps and unlocks all end in it, and it
 * recomputes the gift cars, carousel badges and button states. Update only mirrors the gift state
 * onto the gift button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Garage : MonoBehaviour {
    /// <summary>
    /// Filters which cars the garage lists: Civil keeps non-police cars, Police keeps police cars,
    /// and Normal keeps every selectable car.
    /// </summary>
    public enum GarageMode { Normal, Civil, Police };

    public Transform spawnTransform;
    /// <summary>
    /// Objects hidden when the garage is loaded additively on top of another scene.
    /// </summary>
    public GameObject[] objectToSwitchAboutMode;

    [Header ("UI Settings")]
    [Space (5)] public Button selectButton;
    public Button playButton;
    public Button cancelButton;
    public ETCTouchPad touchpad;
    public ETCInput input;
    public GameObject eventSystem;
    public Button giftButton;

    [Header ("Lock Panel")]
    [Space (5)]
    public Button testCarButton;
    public Button unlockButton;

    public AudioSource creditsSound;
    public CreditsText creditsText;

    public RewardedVideoButton giftRewardedVideoButton;
    public RewardedVideoButton creditsRewardedVideoButton;

    /// <summary>
    /// Maximum number of cars that rewarded videos can gift before the counter is reset. With 3, a
    /// fourth video gift is not offered until a credit or share unlock sets the stored counter back
    /// to 0.
    /// </summary>
    public int rewardedVideoGiftCarLimit = 3;

    public Button giftShareButton;
    public FacebookDailyShareButton fbDailyShareButton;
    public Button giftLoginButton;
    public Button giftRateUsButton;
    public RateUsModal rateUsModal;
    public Text carCredits;
    public AudioSource unlockSound;

    private Car instantiatedCar;
    /// <summary>
    /// Selectable cars for the current GarageMode, built in SetByLoadSceneMode and only in Single
    /// mode. Carousel items are created in the same order, so index i of garageItems matches index
    /// i here.
    /// </summary>
    private GameSettings.CarGameSetting[] carSettings;
    /// <summary>
    /// Next locked car that a rewarded video would unlock. It is null when the gift limit is
    /// reached or no such car is returned.
    /// </summary>
    private GameSettings.CarGameSetting rewardedVideoGiftCarSetting;

    private const int hoursBetweenShares = 4;

    /// <summary>
    /// Next locked car with the ShareLink unlock mode, or null while sharing is unavailable.
    /// </summary>
    private GameSettings.CarGameSetting shareGiftCarSetting;

    private AppConst.GameMode gameMode = AppConst.GameMode.None;

    /// <summary>
    /// True only when share links are enabled in project data and more than hoursBetweenShares
    /// hours have passed since the last share gift. For example, a share at 10:00 allows the next
    /// one after 14:00.
    /// </summary>
    private bool canShare
    {
        get {
            return (AppConst.projectData.fb_share_link_enable && (AppManager.now - PlayerPrefsObject.lastShareGift ()).TotalHours > hoursBetweenShares);
        }
    }

    /// <summary>
    /// Single when the garage is the active scene, Additive when it was loaded into another scene.
    /// Most UI work runs only in Single mode.
    /// </summary>
    private LoadSceneMode loadSceneMode;

    private Garage.GarageMode garageMode;

    [Header ("Carousel")]
    [Space (5)] public ScrollRect carouselScrollRect;
    public GarageCarouselItem garageCarouselItemTemplate;

    private List<GarageCarouselItem> garageItems;

    /// <summary>
    /// Set from the entry parameters. When true, the Play button is shown and leads into the game;
    /// when false, Select is shown and returns to the menu.
    /// </summary>
    private bool play;
    /// <summary>
    /// True when the displayed car is not the rewarded-video gift car, so the gift button has
    /// somewhere to jump to.
    /// </summary>
    private bool mustShowGiftButton;

    // Use this for initialization
    private void Awake () {
        // The garage's own event system starts off and is switched back on only in Single mode, by
        // SetByLoadSceneMode.
        eventSystem.SetActive(false);
        //Set GarageMode
        garageMode = AppConst.garageScene.garageMode;
        play = AppConst.garageScene.play;
        gameMode = AppConst.garageScene.gameMode;

        GameObjectHelper.Activate (selectButton, !play);
        GameObjectHelper.Activate (playButton, play);

        // Comparing the active scene with this object's scene tells whether the garage was opened
        // on its own or loaded additively.
        loadSceneMode = SceneManager.GetActiveScene () == gameObject.scene ? LoadSceneMode.Single : LoadSceneMode.Additive;
        SetByLoadSceneMode (loadSceneMode);

        // The template only serves as the source for Instantiate in InitCarousel, so it stays
        // hidden.
        GameObjectHelper.Activate (garageCarouselItemTemplate, false);
    }

    private void Start () {
        GameSettings.CarGameSetting selectedCarSetting = null;

        // A car returning from a test drive keeps that setting, and a gift entry shows the
        // rewarded-video gift car. Otherwise the stored selection is used unless it does not fit
        // the garage mode. In that case the first civil or police car is taken, or, with no
        // selection in Normal mode, the first car or a random one.
        if (!AppConst.garageScene.fromTestCar) {
            selectedCarSetting = GameSettings.GetSelectedCarSetting ();

            if (!AppConst.garageScene.toGift) {
                if (garageMode == GarageMode.Civil) {
                    if (selectedCarSetting == null || selectedCarSetting.isPoliceCar) {
                        selectedCarSetting = GameSettings.GetFirstCivilCarSetting ();
                    }
                } else if (garageMode == GarageMode.Police) {
                    if (selectedCarSetting == null || !selectedCarSetting.isPoliceCar) {
                        selectedCarSetting = GameSettings.GetFirstPoliceCarSetting ();
                    }
                } else {
                    if (selectedCarSetting == null) {
                        if (loadSceneMode == LoadSceneMode.Single)
                            selectedCarSetting = GameSettings.GetFirstCarSetting ();
                        else
                            selectedCarSetting = GameSettings.GetRandomCarSetting ();
                    }
                }
            } else {
                // The gift car is computed here because SetControls has not run yet at this point.
                SetRewardedVideoCarSettings (PlayerPrefsObject.credits ());

                selectedCarSetting = rewardedVideoGiftCarSetting;
            }

        } else {
            selectedCarSetting = AppConst.garageScene.selectedCarSetting;
        }

        // Last fallback: the stored selection, else the first selectable car, as the next line
        // dereferences the setting.
        if (selectedCarSetting == null)
            selectedCarSetting = GameSettings.GetSelectedCarSetting () ?? GameSettings.GetFirstCarSetting ();

        Car selectedCarPrefab = GameSettings.GetCarPrefab (selectedCarSetting.name);

        InstantiateCurrentSelectedCar (selectedCarPrefab);

        // The carousel and controls need carSettings, which exists only in Single mode, and need
        // instantiatedCar, so they come after the car is spawned.
        if (loadSceneMode == LoadSceneMode.Single) {
            InitCarousel ();
            SetControls ();
        }

    }

    private void Update () {
        // While a gift car exists, the button's interactable state follows mustShowGiftButton;
        // with no gift car it is forced off. The property is written only when it changes.
        if (loadSceneMode == LoadSceneMode.Single) {
            if (rewardedVideoGiftCarSetting != null || shareGiftCarSetting != null) {
                if (mustShowGiftButton && !giftButton.interactable) {
                    giftButton.interactable = true;
                }
                else if (!mustShowGiftButton && giftButton.interactable) {
                    giftButton.interactable = false;
                }
            } else if (!mustShowGiftButton || (rewardedVideoGiftCarSetting == null && shareGiftCarSetting == null)) {
                if (giftButton.interactable)
                    giftButton.interactable = false;
            }
        }

    }

    private void SpawnCar (Car car)
    {
        car.transform.position = spawnTransform.position - new Vector3 (0, 0.4f, 0);
        car.transform.rotation = spawnTransform.rotation;
    }

    /// <summary>
    /// Stores the displayed car as the selection and also as the civil or police selection,
    /// depending on its type. It then leaves for the game in the stored gameMode when play is set,
    /// or for the menu otherwise.
    /// </summary>
    public void SelectCar () {
        PlayerPrefsObject.selectedCar(instantiatedCar.prefabName);

        if (instantiatedCar.isPoliceCar) {
            PlayerPrefsObject.selectedPoliceCar (instantiatedCar.prefabName);
        } else {
            PlayerPrefsObject.selectedCivilCar (instantiatedCar.prefabName);
        }

        AdManager.HideOrDestroyBanner ();

        GAManager.LogEvent ("garage", "select_car", instantiatedCar.prefabName);

        if (play) {
            GameScene.LoadSceneAsync (gameMode);
        } else {
            MenuScene.LoadSceneAsync ();
        }
    }

    public void Cancel () {
        AdManager.HideOrDestroyBanner ();

        MenuScene.LoadSceneAsync ();
    }

    /// <summary>
    /// Additive mode hides the listed objects and, when a Canvas is found, moves the touchpad to
    /// the back and the input to the front of that canvas's children. Single mode logs the screen,
    /// filters carSettings by garageMode, enables the event system and shows the banner.
    /// </summary>
    private void SetByLoadSceneMode (LoadSceneMode mode) {
        if (mode == LoadSceneMode.Additive) {
            foreach (GameObject go in objectToSwitchAboutMode) {
                if (go.activeSelf)
                    go.SetActive (false);
            }

            // FindObjectOfType returns an active Canvas from any loaded scene, or null when there
            // is none.
            Canvas nonSceneCanvas = FindObjectOfType<Canvas> ();

            if (nonSceneCanvas != null) {
                eventSystem.SetActive(false);

                touchpad.transform.SetParent (nonSceneCanvas.transform);
                touchpad.transform.SetAsFirstSibling ();

                input.transform.SetParent (nonSceneCanvas.transform);
                input.transform.SetAsLastSibling ();
            }
            
        }
        else if (mode == LoadSceneMode.Single) {
            GAManager.LogScreen ("screen_garage");

            if (garageMode == GarageMode.Civil) {
                carSettings = GameSettings.GetCarSettings ().Where (cs => { return !cs.isPoliceCar && cs.selectable; }).ToArray ();
            } else if (garageMode == GarageMode.Police) {
                carSettings = GameSettings.GetCarSettings ().Where (cs => { return cs.isPoliceCar && cs.selectable; }).ToArray ();
            } else {
                carSettings = GameSettings.GetCarSettings ().Where (cs => { return cs.selectable; }).ToArray ();
            }
            eventSystem.SetActive(true);

            AdManager.LoadOrShowBanner ();
        }
    }

    private void InstantiateCurrentSelectedCar (Car carPrefab) {
        // Only one garage car exists at a time; the previous one is destroyed before the new one
        // is created.
        if (instantiatedCar != null)
            Destroy (instantiatedCar.gameObject);

        instantiatedCar = Car.InstantiateCar (carPrefab, Car.Mode.Garage);
        SpawnCar (instantiatedCar);

        // Assets of the replaced car are freed only when the garage owns the scene.
        if (loadSceneMode == LoadSceneMode.Single)
            Resources.UnloadUnusedAssets ();
    }

    /// <summary>
    /// Does nothing unless the displayed car is locked, the stored credits cover its price and the
    /// car's own Unlock reports success. The price is then taken through AddCredits with a negative
    /// value, which also refreshes the controls, and the video gift counter is reset to 0.
    /// </summary>
    public void Unlock () {
        bool isLocked = (instantiatedCar.currentState == Car.GameState.Locked);

        if (isLocked) {
            int currCredits = PlayerPrefsObject.credits();
            if (currCredits >= instantiatedCar.credits) {
                if (instantiatedCar.Unlock ()) {
                    AddCredits(-instantiatedCar.credits);

                    if (!unlockSound.isPlaying)
                        unlockSound.PlayDelayed(1.0f);

                    PlayerPrefsObject.rewardedVideoGiftCarCnt (0);

                    GAManager.LogEvent("garage", "unlock_car", instantiatedCar.prefabName);
                }
            }
        }
    }

    /// <summary>
    /// The value may be negative to spend credits; for example, 12000 credits with a value of -8000
    /// stores 4000. Every change refreshes the credits text, plays the credits sound if it is idle
    /// and reruns SetControls.
    /// </summary>
    public void AddCredits (int value) {
        int currCredits = PlayerPrefsObject.credits();
        int newCredits = currCredits + value;

        PlayerPrefsObject.credits(newCredits);

        //Set indicators
        creditsText.UpdateCredits ();

        if (!creditsSound.isPlaying)
            creditsSound.Play ();

        SetControls ();
    }

    public void TestCar_OnClick () {
        // The banner is removed before each scene change here, as in SelectCar and Cancel.
        AdManager.HideOrDestroyBanner ();

        GameScene.LoadSceneAsync (AppConst.GameMode.CarTest, instantiatedCar.gameSetting);
    }

    /// <summary>
    /// Refreshes the gift cars, carousel badges and buttons from the stored credits and the
    /// displayed car. Every extra button starts hidden. For a locked car, at most one of unlock,
    /// rewarded-video gift or share gift is then shown; an unlocked car only enables the select or
    /// play button.
    /// </summary>
    public void SetControls () {

        int currCredits = PlayerPrefsObject.credits();

        SetRewardedVideoCarSettings (currCredits);
        SetShareGiftCarSettings (currCredits);

        //Update carousel items
        UpdateGarageCarouselItem ();

        bool isLocked = (instantiatedCar.gameSetting.currentState == Car.GameState.Locked);
        // False exactly when the displayed car is the video gift car.
        mustShowGiftButton = (rewardedVideoGiftCarSetting == null || rewardedVideoGiftCarSetting.name != instantiatedCar.gameSetting.name);

        GameObjectHelper.Activate (unlockButton, false);
        GameObjectHelper.Activate (giftRewardedVideoButton, false);
        GameObjectHelper.Activate (giftShareButton, false);

        rateUsModal.Close ();

        if (PlayerPrefsObject.rateUsDone ()) {
            GameObjectHelper.Activate (giftRateUsButton, false);
        } else {
            GameObjectHelper.Activate (giftRateUsButton, true);
        }

        if (isLocked) {
            if (currCredits >= instantiatedCar.gameSetting.credits) {
                GameObjectHelper.Activate (unlockButton, true);
            } else {
                //Gift or forcedUnlockMode.rewardedVideo mode

                if (!mustShowGiftButton && (instantiatedCar.gameSetting.forcedUnlockMode == GameSettings.ForcedUnlockMode.None || !canShare)) {
                    GameObjectHelper.Activate (giftRewardedVideoButton, true);
                } else {
                    //forcedUnlockMode.Link mode
                    if (shareGiftCarSetting != null && shareGiftCarSetting.name == instantiatedCar.gameSetting.name) {
                        if (instantiatedCar.gameSetting.forcedUnlockMode == GameSettings.ForcedUnlockMode.ShareLink) {
                            if (canShare) {
                                GameObjectHelper.Activate (giftShareButton, true);
                            }
                        }
                    }
                }

            }
        }

        //Set credit text
        if (isLocked) {
            // The price is formatted with group separators for the localization culture; for
            // example, 25000 becomes 25,000 in an English culture.
            carCredits.text = string.Format ("{0}", instantiatedCar.gameSetting.credits.ToString ("N0", LocalizationHelper.cultureInfo));
            testCarButton.interactable = true;

            SelectButtonSetActive (false);
        } else {
            testCarButton.interactable = false;
            SelectButtonSetActive (true);
        }
    }

    /// <summary>
    /// Only the button that Awake showed for the current play flag is changed.
    /// </summary>
    private void SelectButtonSetActive (bool value) {
        if (!play) {
            selectButton.interactable = value;
        } else {
            playButton.interactable = value;
        }
    }

    /// <summary>
    /// Reacts only to events from giftRewardedVideoButton and unlocks the displayed car only on
    /// success.
    /// </summary>
    public void OnGiftRewardedVideoButtonEvent (RewardedVideoButton button, bool success) {
        if (button != giftRewardedVideoButton)
            return;

        if (success) {
            UnlockByGifts ();
        }
    }

    /// <summary>
    /// The setting is cleared first, so it stays null once the stored gift count reaches the limit.
    /// gameMode picks the two flags passed to GetNextLockCarSettings, with Police, Normal and every
    /// other mode each using its own pair.
    /// </summary>
    public void SetRewardedVideoCarSettings (int currCredits) {
        rewardedVideoGiftCarSetting = null;

        if (PlayerPrefsObject.rewardedVideoGiftCarCnt () < rewardedVideoGiftCarLimit) {
            if (gameMode == AppConst.GameMode.Police) {
                rewardedVideoGiftCarSetting = GameSettings.GetNextLockCarSettings (false, true, currCredits);
            } else if (gameMode == AppConst.GameMode.Normal) {
                rewardedVideoGiftCarSetting = GameSettings.GetNextLockCarSettings (true, false, currCredits);
            } else {
                rewardedVideoGiftCarSetting = GameSettings.GetNextLockCarSettings (true, true, currCredits);
            }
        }
    }

    /// <summary>
    /// Same lookup as SetRewardedVideoCarSettings, restricted to the ShareLink unlock mode and done
    /// only while canShare holds. Otherwise it calls AppManager.RefreshNow without a callback.
    /// </summary>
    public void SetShareGiftCarSettings (int currCredits) {
        shareGiftCarSetting = null;

        if (canShare) {
            if (gameMode == AppConst.GameMode.Police) {
                shareGiftCarSetting = GameSettings.GetNextLockCarSettings (false, true, currCredits, 0,
                GameSettings.ForcedUnlockMode.ShareLink);
            } else if (gameMode == AppConst.GameMode.Normal) {
                shareGiftCarSetting = GameSettings.GetNextLockCarSettings (true, false, currCredits, 0,
                GameSettings.ForcedUnlockMode.ShareLink);
            } else {
                shareGiftCarSetting = GameSettings.GetNextLockCarSettings (true, true, currCredits, 0,
                GameSettings.ForcedUnlockMode.ShareLink);
            }
        } else {
            AppManager.RefreshNow (null);
        }
    }

    /// <summary>
    /// The fixed credit rewards here and in FacebookLogin go through AddCredits, which stores them
    /// and refreshes the controls.
    /// </summary>
    public void OnRateUs () {
        int reward = 15000;
        AddCredits (reward);
        SetControls ();
    }

    public void FacebookLogin () {
        // Credits are granted only when the login callback reports success.
        FacebookManager.Login (success => {
            if (success) {
                int reward = 5000;
                AddCredits (reward);
                SetControls ();
            }
        });
    }

    public void FBDailyShareLink_ScheduledRewardButton_OnSucceed (ScheduledRewardButton button, int reward) {
        AddCredits (reward);
        GAManager.LogEvent ("daily_reward", "fb_share", "credits", reward);
    }

    public void FBDailyInviteLink_ScheduledRewardButton_OnSucceed (ScheduledRewardButton button, int reward) {
        AddCredits (reward);
        GAManager.LogEvent ("daily_reward", "fb_invite", "credits", reward);
    }

    public void DailyRewardedVideoButton_OnSucceed (ScheduledRewardButton button, int reward) {
        AddCredits (reward);
        GAManager.LogEvent ("daily_reward", "video", "credits", reward);
    }

    public void OnCreditsRewardedVideoButtonEvent (RewardedVideoButton button, bool success) {
        if (button != creditsRewardedVideoButton)
            return;

        if (success) {
            // The amount comes from GameSettings rather than being fixed here.
            int reward = GameSettings.creditsByRewardedVideo;
            AddCredits (reward);
            GAManager.LogEvent ("rewarded_video", "gift_credits", "credits", reward);
        }
    }

    public void OnClickGiftButton () {
        // Update makes the button interactable for either gift car, the video gift first.
        GameSettings.CarGameSetting giftCarSetting = rewardedVideoGiftCarSetting ?? shareGiftCarSetting;
        // Shows the gift car, marks its carousel item and scrolls the carousel to that item's
        // stored position.
        if (giftCarSetting != null){
            InstantiateCurrentSelectedCar (GameSettings.GetCarPrefab (giftCarSetting.name));
            GarageCarouselItem gci = SetSelectedGarageCarouselItem (giftCarSetting.name);
            carouselScrollRect.horizontalNormalizedPosition = gci.normalizedPosition;
            SetControls ();
        }
    }

    /// <summary>
    /// Builds one item per entry of carSettings in a row of fixed-width slots, gives each its
    /// thumbnail and click handler, marks the item of the displayed car and scrolls to it.
    /// UpdateGarageCarouselItem depends on item order matching carSettings order.
    /// </summary>
    public void InitCarousel () {
        garageItems = new List<GarageCarouselItem> ();

        Sprite[] sprites = Resources.LoadAll<Sprite> ("Game/Cars/GarageCars");
        RectTransform content = carouselScrollRect.content;
        int index = 0;
        // The content width is the car count times the item width; for example, 10 cars at 200
        // wide give 2000.
        float singleWidth = garageCarouselItemTemplate.width;
        float contentWidth = carSettings.Length * singleWidth;

        content.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, contentWidth);

        for (int i = 0; i < carSettings.Length; i++) {
            GarageCarouselItem item = Instantiate<GarageCarouselItem> (garageCarouselItemTemplate);

            item.transform.SetParent (content, false);
            item.rectTransform ().anchoredPosition = new Vector2 (index * singleWidth, 0);
            item.gameObject.SetActive (true);

            // Thumbnails are matched to the car name ignoring case. A car without one gets the
            // car_nothumb sprite, and First throws if that sprite is missing too.
            Sprite sprite = sprites.FirstOrDefault (s => { return s.name.ToLower () == carSettings[i].name.ToLower (); });

            if (!sprite) {
                sprite = sprites.First (s => { return s.name.ToLower () == "car_nothumb"; });
            }

            item.name = carSettings[i].name;
            item.GetComponent<Image> ().sprite = sprite;
            // Scroll offset that centres the item in the viewport. With slots of 200, a viewport
            // of 800 and content of 2000, item 3 gets 600 - 400 + 100 = 300, giving a normalized
            // position of 300 / (2000 - 800) = 0.25. Item 0 gets -300, which is clamped to 0.
            item.position = index * singleWidth - carouselScrollRect.rectTransform ().rect.width * 0.5f;
            item.position += (singleWidth * 0.5f); //Center
            item.normalizedPosition = Mathf.Clamp01 (item.position / (contentWidth - carouselScrollRect.rectTransform ().rect.width));

            // Clicking swaps the spawned car, moves the selection marker to this item and
            // refreshes the controls.
            item.onClick.AddListener (() => {
                Car selectedCarPrefab = GameSettings.GetCarPrefab (item.name);
                InstantiateCurrentSelectedCar (selectedCarPrefab);
                UnselectGarageCarouselItem ();
                item.selected = true;
                SetControls ();
            });

            if (instantiatedCar.prefabName == carSettings[i].name)
                item.selected = true;

            garageItems.Add (item);

            index++;
        }

        // Falls back to the first item when no item matched the displayed car.
        carouselScrollRect.horizontalNormalizedPosition = GetSelectedGarageCarouselItem ().normalizedPosition;
    }

    /// <summary>
    /// Name lookup that ignores case. When no item matches, nothing changes and null is returned.
    /// </summary>
    private GarageCarouselItem SetSelectedGarageCarouselItem (string prefabName) {
        GarageCarouselItem gci = garageItems.FirstOrDefault (i => { return i.name.ToLower () == prefabName.ToLower (); });

        if (gci) {
            UnselectGarageCarouselItem ();
            gci.selected = true;
        }

        return gci;
    }

    /// <summary>
    /// Needs at least one item, since it marks and returns the first one when none is selected.
    /// </summary>
    private GarageCarouselItem GetSelectedGarageCarouselItem () {
        GarageCarouselItem gci = garageItems.FirstOrDefault (i => { return i.selected == true; });

        if (!gci) {
            gci = garageItems[0];
            gci.selected = true;
        }

        return gci;
    }

    private void UnselectGarageCarouselItem () {
        GarageCarouselItem gci = garageItems.FirstOrDefault (i => { return i.selected == true; });

        if (gci)
            gci.selected = false;
    }

    /// <summary>
    /// Relies on garageItems and carSettings sharing the same order and length. Each item gets its
    /// state and badges, and a stored selection that points at a locked car is cleared in all three
    /// selection keys.
    /// </summary>
    private void UpdateGarageCarouselItem () {
        if (garageItems == null)
            return;

        int credits = PlayerPrefsObject.credits ();
        bool usedShareLink = false;
        for (int i = 0; i < garageItems.Count; i++) {
            Car.GameState state = carSettings[i].currentState;
            bool canUnlock = (carSettings[i].credits <= credits);
            bool isRewardedVideoGift = ((rewardedVideoGiftCarSetting != null && carSettings[i].name == rewardedVideoGiftCarSetting.name) &&
            (carSettings[i].forcedUnlockMode == GameSettings.ForcedUnlockMode.None || !canShare));
            bool isShareGift = ((shareGiftCarSetting != null && carSettings[i].name == shareGiftCarSetting.name) &&
            (carSettings[i].forcedUnlockMode == GameSettings.ForcedUnlockMode.ShareLink && canShare) );

            // Once the share gift item is reached, neither it nor any later item can show the
            // video gift badge.
            if (isShareGift && !usedShareLink)
                usedShareLink = true;

            if ((PlayerPrefsObject.selectedCar () == carSettings[i].name) && (state == Car.GameState.Locked)) {
                PlayerPrefsObject.selectedCar (string.Empty);
                PlayerPrefsObject.selectedCivilCar (string.Empty);
                PlayerPrefsObject.selectedPoliceCar (string.Empty);
            }

            garageItems[i].SetIndicators (state, canUnlock, (isRewardedVideoGift && !usedShareLink), isShareGift);
        }
    }

    /// <summary>
    /// cnt counts from the end: 1 is the last item and garageItems.Count is the first.
    /// </summary>
    public void SlideCarouselToIndexFromBack (int cnt) {
        carouselScrollRect.horizontalNormalizedPosition = garageItems[garageItems.Count - cnt].normalizedPosition;
    }

    /// <summary>
    /// Only a successful Unlock has any effect. A video gift raises the stored gift counter by one
    /// toward rewardedVideoGiftCarLimit, while a share gift resets it to 0.
    /// </summary>
    private void UnlockByGifts (bool isRewardedVideo = true) {
        if (instantiatedCar.Unlock ()) {
            if (!unlockSound.isPlaying)
                unlockSound.Play ();

            if (isRewardedVideo) {
                int giftCarCnt = PlayerPrefsObject.rewardedVideoGiftCarCnt ();
                PlayerPrefsObject.rewardedVideoGiftCarCnt (giftCarCnt + 1);

                GAManager.LogEvent ("rewarded_video", "gift_car", instantiatedCar.prefabName);
            } else {
                PlayerPrefsObject.rewardedVideoGiftCarCnt (0);
                GAManager.LogEvent ("rewarded_share", "gift_car", instantiatedCar.prefabName);
            }

            //Update set
            SetControls ();
        }
    }

    /// <summary>
    /// The share button stays disabled while the result is handled. A completed, uncancelled share
    /// refreshes the time, stores it as the last share gift, which makes canShare false for the
    /// next hours, and unlocks the displayed car. A failure or cancel re-enables the button.
    /// </summary>
    public void ShareToUnlock () {
        FacebookManager.LoginAndShareLink (AppConst.projectData.fb_share_link_url, result => {

            giftShareButton.interactable = false;

            //Reward
            if (result.success && !result.cancelled) {
                AppManager.RefreshNow (() => {
                    PlayerPrefsObject.lastShareGift (AppManager.now);

                    UnlockByGifts (false);
                });
            } else {
                giftShareButton.interactable = true;
            }
        });
    }
}
