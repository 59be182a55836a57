/*
 * Shows a skip-delivery price button with a countdown that ticks once per second and holds at
 * zero. Presses go to the controller by method name. The ticking stops only when SetActive(false)
 * is called.
 */
using UnityEngine;

public class DeliveryButtonGroup : MonoBehaviour
{
	public MonoBehaviour control;

	public PriceButton button;

	public TextMesh timeDisplay;

	private int secondsToGo;

	public void SetDelivery(int skipPremium, int seconds)
	{
		button.Set(new Price(0, skipPremium, 0));
		secondsToGo = seconds;
		RefreshTime();
		if (secondsToGo > 0)
		{
			this.ReinvokeRepeating(Tick, 1f, 1f);
		}
	}

	private void Tick()
	{
		secondsToGo--;
		if (secondsToGo < 0)
		{
			secondsToGo = 0;
		}
		RefreshTime();
	}

	private void RefreshTime()
	{
		timeDisplay.text = FormatHelper.FormatSeconds(secondsToGo);
	}

	public void SetActive(bool active)
	{
		if (!active)
		{
			this.CancelInvoke(Tick);
		}
		base.gameObject.SetActive(active);
	}

	private void SkipDeliveryAction()
	{
		// Resolved by name, so the controller needs a method called SkipDeliveryAction.
		control.Invoke("SkipDeliveryAction", 0f);
	}
}
