/*
 * Shows one daily race in a button list: its day, reward amount and currency icon, fuel cost, and
 * a completion mark and character look chosen per DailyState. SetDaily fills the text and records
 * the picture's shared material, which SetPicGrayscale restores when grayscale returns to zero.
 * Grayscale is written into a per-renderer material copy. AnimateBusted fades in the busted badge
 * over half a second while greying the picture and shrinking the badge from double size.
 */
using DG.Tweening;
using UnityEngine;

public class DailyListItem : ButtonListItem
{
	private const string DailyPrefabPath = "Prefabs/DailyListItem";

	public TextMesh rewardAmountDisplay;

	public GameObject fuelGroup;

	public TextMesh fuelDisplay;

	public SpriteRenderer completionPic;

	public GameObject completionSlot;

	public Transform rewardGroup;

	public SpriteRenderer charPic;

	private Material charPicBaseMaterial;

	public GameObject bustedObject;

	private SpriteRenderer bustedPic;

	private Vector3 bustedInitialScale;

	public static DailyListItem CreateDaily()
	{
		return CreationHelper.Spawn<DailyListItem>("Prefabs/DailyListItem", default(Vector3));
	}

	public void SetDaily(DailyRaceData dailyRace, DailyState state)
	{
		nameDisplay.Refresh(nameDisplay.localizationId, dailyRace.day.ToString());
		itemId = dailyRace.day.ToString();
		Reward winReward = dailyRace.winReward;
		// Cash is shown when positive; otherwise the premium currency amount is shown.
		if(winReward.Cash > 0)
		{
			iconRenderer.sprite = MenuSprites.Instance.GetCurrencySprite(MenuSprites.CurrencySpriteType.CashColor);
			rewardAmountDisplay.text = winReward.Cash.ToString("n0", FormatHelper.numberFormatter);
		} else {
			iconRenderer.sprite = MenuSprites.Instance.GetCurrencySprite(MenuSprites.CurrencySpriteType.PremiumColor);
			rewardAmountDisplay.text = winReward.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter);
		}
		// Longer text shifts the group left: 1 character gives x 0, 6 characters give -53, and 11
		// or more give -106.
		rewardGroup.SetLocalPositionX(Mathf.Lerp(-106f, 0f, (float)(11 - rewardAmountDisplay.text.Length) / 10f));
		fuelDisplay.text = dailyRace.fuelCost.ToString();
		// Stored before RefreshCompletion below, so SetPicGrayscale can restore it.
		charPicBaseMaterial = charPic.sharedMaterial;
		RefreshCompletion(state);
	}

	public void RefreshCompletion(DailyState state)
	{
		switch (state)
		{
			case DailyState.Inactive:
				completionPic.sprite = null;
				charPic.color = new Color(0.255f, 0.255f, 0.255f, 1f);
				bustedObject.SetActive(false);
				SetPicGrayscale(0f);
				fuelGroup.SetActive(true);
				break;
			case DailyState.Active:
				completionPic.sprite = null;
				charPic.color = Color.white;
				bustedObject.SetActive(false);
				SetPicGrayscale(0f);
				fuelGroup.SetActive(true);
				break;
			case DailyState.ActiveFailed:
				completionPic.sprite = MenuSprites.Instance.crossSprite;
				completionPic.color = Color.red;
				charPic.color = Color.white;
				bustedObject.SetActive(false);
				SetPicGrayscale(0f);
				fuelGroup.SetActive(true);
				break;
			case DailyState.Completed:
				completionPic.sprite = MenuSprites.Instance.checkSprite;
				completionPic.color = Color.white;
				charPic.color = new Color(1f, 1f, 1f, 0.313f);
				bustedObject.SetActive(true);
				SetPicGrayscale(1f);
				fuelGroup.SetActive(false);
				break;
			case DailyState.Failed:
				completionPic.sprite = MenuSprites.Instance.crossSprite;
				completionPic.color = Color.white;
				charPic.color = Color.white;
				bustedObject.SetActive(false);
				SetPicGrayscale(0f);
				fuelGroup.SetActive(true);
				break;
			// Unknown states only clear the mark and leave the other visuals as they were.
			default:
				completionPic.sprite = null;
				break;
		}
	}

	public void SetAnimatedBusted()
	{
		completionPic.sprite = MenuSprites.Instance.checkSprite;
		charPic.color = Color.white;
		SetPicGrayscale(0f);
		// RefreshCompletion never touches completionSlot, so it stays hidden after this.
		completionSlot.SetActive(false);
		fuelGroup.SetActive(true);
		bustedObject.SetActive(true);
		bustedPic = bustedObject.GetComponent<SpriteRenderer>();
		bustedPic.SetSpriteAlpha(0f);
		bustedInitialScale = bustedPic.transform.localScale;
	}

	public void AnimateBusted()
	{
		SetAnimatedBusted();
		// Tweens progress from 0 to 1: alpha 0 to 1, grayscale 0 to 1, and badge scale from twice
		// its recorded size down to it.
		DOTween.To(Anim, 0f, 1f, 0.5f);
	}

	private void Anim(float progress)
	{
		bustedPic.SetSpriteAlpha(progress);
		SetPicGrayscale(progress);
		bustedObject.transform.localScale = bustedInitialScale * (2f - progress);
	}

	private void SetPicGrayscale(float grayscale)
	{
		// Reading charPic.material makes a renderer-owned copy when the shared one is assigned, so
		// this branch destroys that copy and puts the shared material back.
		if (Mathf.Approximately(grayscale, 0f))
		{
			if (charPic.material != charPicBaseMaterial)
			{
				UnityEngine.Object.Destroy(charPic.material);
				charPic.material = charPicBaseMaterial;
			}
		}
		else
		{
			// Writes to the renderer's own copy, leaving the shared material on other items
			// unchanged.
			charPic.material.SetFloat("_GrayscaleFactor", grayscale);
		}
	}
}
