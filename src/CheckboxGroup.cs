/*
 * Lays out a centred row of checkboxes, enables the first checkmarkCount checkmarks, and can play
 * a clip on the next unchecked box. Set must run first, because AnimateForNext uses the stored
 * checkmark count as the box index.
 */
using UnityEngine;

public class CheckboxGroup : MonoBehaviour
{
	public SpriteRenderer[] checkmarks;

	public GameObject[] checkboxes;

	public AnimationClip animClip;

	private int checkmarkCount;

	public float checkmarkWidth = 90f;

	public float AnimTime
	{
		get
		{
			return 0.55f;
		}
	}

	public void Set(int checkboxCount, int checkmarkCount)
	{
		this.checkmarkCount = checkmarkCount;
		// Three boxes at width 90 start at -90, giving positions -90, 0 and 90.
		float x = (float)(-Mathf.Max(checkboxCount - 1, 0)) * checkmarkWidth / 2f;
		int i;
		for (i = 0; i < checkboxCount; i++)
		{
			checkboxes[i].SetActive(true);
			checkboxes[i].transform.localPosition = new Vector3(x + (float)i * checkmarkWidth, 0f, 0f);
		}
		for (; i < checkboxes.Length; i++)
		{
			checkboxes[i].SetActive(false);
		}
		for (i = 0; i < checkmarkCount; i++)
		{
			checkmarks[i].enabled = true;
		}
		for (; i < checkmarks.Length; i++)
		{
			checkmarks[i].enabled = false;
		}
	}

	public void AnimateForNext(float delay)
	{
		this.Invoke(AnimateForNext, delay);
	}

	public void AnimateForNext()
	{
		// A new Animation component is added on each call, and the index must be below
		// checkboxes.Length.
		Animation animation = checkboxes[checkmarkCount].AddComponent<Animation>();
		animation.AddClip(animClip, animClip.name);
		animation.clip = animClip;
		animation[animClip.name].speed = 2f;
		animation.Play();
	}
}
