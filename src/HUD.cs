/*
 * Drives one UI element from the shared Gameplay and player Car state, with the inspector-chosen
 * Type deciding which value is shown and UpdateType deciding when. Awake caches either an Image or
 * a Text depending on the type, and DoUpdate writes into whichever was cached, so the object must
 * carry the matching component. Every refresh path funnels into DoUpdate. DoUpdate first resolves
 * the player car from gameplay, then formats the selected value, optionally under a localized
 * label line.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour {

	/// <summary>
	/// Chooses the branch taken in DoUpdate and, in Awake, whether an Image or a Text is cached;
	/// RPMGauge, GameplayMaxSpeedImage and GameplayPoliceCap are the image-backed members.
	/// </summary>
	public enum Type{
		Gear,
		RPM,
		Speed,
		ElapsedTime,
		TotalDistance,
		AverangeSpeed,
		AllowedMaxSpeed,
		RPMGauge,
		GameplayMaxSpeedImage,
		GameplayMaxSpeedText,
		GameplayMaxText,
		GameplayPoliceCap,
		AllowedSpeedTotalDistance,
		AllowedSpeedElapsedTime,
		NotAllowedSpeedTotalDistance,
		NotAllowedSpeedElapsedTime,
		ChaseTotalDistance,
		ChaseElapsedTime,
		ChaseCounts,
		GameplayStats,
		SpeedUnit,
		FastestEscape,
		LongerChase,
		CurrentChaseElapsedTime,
		CurrentChaseDistance,
		EscapesCount,
	}

	/// <summary>
	/// When DoUpdate runs: every frame, only each time the object is enabled, or at most once per
	/// updateInterval seconds.
	/// </summary>
	public enum UpdateType{
		Update,
		OnEnable,
		Interval
	}

	public Gameplay gameplay;
	public Type type;
	public UpdateType updateType;
	/// <summary>
	/// Seconds between refreshes, read only in Interval mode.
	/// </summary>
	public float updateInterval = 10f;
	/// <summary>
	/// When non-empty, the translated term is placed on its own line above the value for the types
	/// whose branch checks it.
	/// </summary>
	public string localizationKey = string.Empty;

	private Car playerCar;
	private Text text;
	private Image image;
	/// <summary>
	/// Timer state passed by ref to CommonHelper.Blink, shared by the blinking branches.
	/// </summary>
	private float blinkTime;
	private string stringCache;
	private bool policeCapBlue;

	/// <summary>
	/// Time.time at which the next Interval refresh is due; it starts at 0, so the first Update in
	/// Interval mode refreshes right away.
	/// </summary>
	private float nextUpdate;

	void Awake(){
		// Only one of image or text is ever assigned, so a type paired with the wrong component
		// leaves the field DoUpdate uses null.
		switch(type){
			case Type.RPMGauge:
			case Type.GameplayMaxSpeedImage:
			case Type.GameplayPoliceCap:
				image = gameObject.GetComponent<Image>();
			break;
			default:
				text = gameObject.GetComponent<Text>();
			break;
		}
	}

	void OnEnable(){
		// OnEnable runs after Awake, so the cached component is ready; if the player car isn't
		// available yet, nothing is shown until the next enable.
		if(updateType == UpdateType.OnEnable)
			DoUpdate();
	}
	
	void Update () {

		if(updateType == UpdateType.Update)
			DoUpdate();
		else if(updateType == UpdateType.Interval && Time.time > nextUpdate){
			DoUpdate();
			nextUpdate = Time.time + updateInterval;
		}
	}

	void DoUpdate(){
		// The car is fetched on demand; until gameplay provides one, every call returns without
		// touching the UI, and once cached it is not re-read while non-null.
		if(playerCar == null) {
			playerCar = gameplay.playerCar;
			if(playerCar == null) return;
		}

		string localization = string.Empty;
		if(!string.IsNullOrEmpty(localizationKey))
			localization = LocalizationHelper.GetTermTranslation(localizationKey, I2.Loc.Localize.TermModification.ToUpperFirst);
				
		switch(type){
			case Type.Gear:
				// Negative gears show R; {0:0} prints the gear with no decimals.
				if(playerCar.currentGear >= 0)
					text.text = string.Format("{0:0}", playerCar.currentGear);
				else
					text.text = "R";
			break;
			case Type.RPM:
				text.text = string.Format("{0:0}", playerCar.engineRPM);
			break;
			case Type.Speed:
				// Car speed is scaled by ms2kmh and then gameplay's unit factor and shown without
				// decimals; the unit label is rendered separately by SpeedUnit.
				text.text = string.Format("{0:0}", playerCar.speed * MathHelper.ms2kmh * gameplay.unitSpeedFactor);
			break;
			case Type.ElapsedTime:
				if(!string.IsNullOrEmpty(localization))
					text.text = string.Format("{1}\n{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.elapsedTime), localization);
				else
					text.text = string.Format("{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.elapsedTime));
			break;
			case Type.TotalDistance:
				if(!string.IsNullOrEmpty(localization))
					text.text = string.Format("{2}\n{0:0.0} {1}", gameplay.totalDistance * MathHelper.m2Km * gameplay.unitLengthFactor, gameplay.unitLengthLabel, localization);
				else
					text.text = string.Format("{0:0.0} {1}", gameplay.totalDistance * MathHelper.m2Km * gameplay.unitLengthFactor, gameplay.unitLengthLabel);
			break;
			case Type.AverangeSpeed:
			break;
			case Type.AllowedMaxSpeed:
				text.text = string.Format("{0:0} {1}", gameplay.defaultAllowedMaxSpeed * MathHelper.ms2kmh * gameplay.unitSpeedFactor, gameplay.unitSpeedLabel);
			break;
			case Type.RPMGauge:
				// Fill is the RPM share of the maximum, clamped to 0..1: 3000 of 6000 gives 0.5,
				// and 7000 of 6000 stays at 1.
				image.fillAmount = Mathf.Clamp01(playerCar.engineRPM / playerCar.maxEngineRPM);
			break;
			case Type.AllowedSpeedTotalDistance:
			case Type.NotAllowedSpeedTotalDistance:
			// All three distance types share this branch and all show the chase distance.
			case Type.ChaseTotalDistance:
				if(!string.IsNullOrEmpty(localization))
					text.text = string.Format("{2}\n{0:0.0} {1}", gameplay.chaseDistance * MathHelper.m2Km * gameplay.unitLengthFactor, gameplay.unitLengthLabel, localization);
				else
					text.text = string.Format("{0:0.0} {1}", gameplay.chaseDistance * MathHelper.m2Km * gameplay.unitLengthFactor, gameplay.unitLengthLabel);
			break;
			case Type.AllowedSpeedElapsedTime:
			case Type.NotAllowedSpeedElapsedTime:
			// All three elapsed-time types share this branch and all show the chase elapsed time.
			case Type.ChaseElapsedTime:
				if(!string.IsNullOrEmpty(localization))
					text.text = string.Format("{1}\n{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.chaseElapsedTime), localization);
				else
					text.text = string.Format("{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.chaseElapsedTime));
			break;
			case Type.GameplayMaxSpeedImage:
			break;
			case Type.GameplayMaxSpeedText:
				text.text = string.Format("{0:0}", gameplay.defaultAllowedMaxSpeed * MathHelper.ms2kmh * gameplay.unitSpeedFactor);
				// Color compares the raw speed with defaultAllowedMaxSpeed before any unit
				// conversion: one color at or under the limit, the other above it.
				text.color = playerCar.speed <= gameplay.defaultAllowedMaxSpeed ? ColorHelper.HexToColor("DEDFCEFF") : ColorHelper.HexToColor("C65D5AFF");
				// In Free state the number blinks while an infringement is underway and no
				// post-chase restore is running, otherwise it is forced visible; Chase hides it,
				// and any other state leaves visibility unchanged.
				if(gameplay.thiefModeState == Gameplay.ThiefModeState.Free){
					if(!gameplay.restoringAfterChase && gameplay.isInInfregement)
						CommonHelper.Blink(text, 0.5f, gameplay.remainingToReachAllowedMaxSpeedNormalized, ref blinkTime);
					else
						text.enabled = true;
				}
				else if(gameplay.thiefModeState == Gameplay.ThiefModeState.Chase)
					text.enabled = false;
			break;
			case Type.GameplayMaxText:
				// Same color and visibility rules as GameplayMaxSpeedText, but the text content is
				// left as authored.
				text.color = playerCar.speed <= gameplay.defaultAllowedMaxSpeed ? ColorHelper.HexToColor("DEDFCEFF") : ColorHelper.HexToColor("C65D5AFF");
				if(gameplay.thiefModeState == Gameplay.ThiefModeState.Free){
					if(!gameplay.restoringAfterChase && gameplay.isInInfregement)
						CommonHelper.Blink(text, 0.5f, gameplay.remainingToReachAllowedMaxSpeedNormalized, ref blinkTime);
					else
						text.enabled = true;
				}
				else if(gameplay.thiefModeState == Gameplay.ThiefModeState.Chase)
					text.enabled = false;
			break;
			case Type.GameplayPoliceCap:
				if(gameplay.thiefModeState == Gameplay.ThiefModeState.Free)
					image.enabled = false;
				else if(gameplay.thiefModeState == Gameplay.ThiefModeState.Chase){
					bool blink = false;
					// Fill is reset to full on each call, so only the escaping branch shows a
					// partial fill, driven by remainingToEscapeNormalized.
					image.fillAmount = 1;
					if(gameplay.isEscaping){
						if(!image.enabled)
							image.enabled = true;
						image.fillAmount = gameplay.remainingToEscapeNormalized;
					}
					else if(gameplay.isCatching)
						blink = CommonHelper.Blink(image, 1f, 0.1f, ref blinkTime);
					else
						blink = CommonHelper.Blink(image, 1f, 0.25f, ref blinkTime);
					if(blink)
						policeCapBlue = !policeCapBlue;
				}
			break;
			case Type.ChaseCounts:
				if(!string.IsNullOrEmpty(localization))
					text.text = string.Format("{3}\n{0:0} ({1:0}/{2:0})", gameplay.chaseCount, gameplay.escapeCount, gameplay.catchesCount, localization);
				else
					text.text = string.Format("{0:0} ({1:0}/{2:0})", gameplay.chaseCount, gameplay.escapeCount, gameplay.catchesCount);
			break;
			case Type.GameplayStats:
			break;
			case Type.SpeedUnit:
				text.text = gameplay.unitSpeedLabel;
			break;
			case Type.FastestEscape:
				if(!string.IsNullOrEmpty(localization))
					text.text = string.Format("{1}\n{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.fastestEscape), localization);
				else
					text.text = string.Format("{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.fastestEscape));
			break;
			case Type.LongerChase:
				if(!string.IsNullOrEmpty(localization))
					text.text = string.Format("{1}\n{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.longerChase), localization);
				else
					text.text = string.Format("{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.longerChase));
			break;
			case Type.CurrentChaseDistance:
				// Two decimals here, unlike the one-decimal distance types.
				text.text = string.Format("{0:0.00} {1}", gameplay.currentChaseDistance * MathHelper.m2Km * gameplay.unitLengthFactor, gameplay.unitLengthLabel);
			break;
			case Type.CurrentChaseElapsedTime:
				text.text = string.Format("{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.currentChaseElapsedTime));
			break;
			case Type.EscapesCount:
				// Escapes over chases, e.g. 3 escapes in 5 chases gives "3/5".
				text.text = string.Format("{0:0}/{1:0}", gameplay.escapeCount, gameplay.chaseCount);
			break;
		}
	}
}
