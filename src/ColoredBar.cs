/*
 * Draws up to three bar segments end to end, scaling each along X from the main bar's initial
 * scale and placing each after the one before. Init records that scale once, so every Set measures
 * from the original size.
 */
using UnityEngine;

public class ColoredBar : MonoBehaviour
{
	public Transform mainBar;

	public Transform secondaryBar;

	public Transform tertiaryBar;

	private bool initialized;

	private Vector3 initialSize;

	private Vector3 initialPosition;

	private void Awake()
	{
		Init();
	}

	public void Init()
	{
		if (!initialized)
		{
			initialSize = mainBar.localScale;
			initialPosition = mainBar.localPosition;
			initialized = true;
		}
	}

	public void Set(float mainProgress)
	{
		Set(mainProgress, 0f, 0f);
	}

	public void Set(float mainProgress, float secondaryProgress, float tertiaryProgress)
	{
		Init();
		Vector3 result = initialSize;
		result.x = mainProgress * initialSize.x;
		mainBar.localScale = result;
		// With an initial width 2 at x 0, main 0.5 and secondary 0.25, main scales to 1, secondary
		// sits at x 1 with scale 0.5, and tertiary sits at x 1.5.
		secondaryBar.SetLocalPositionX(initialPosition.x + initialSize.x * mainProgress);
		result.x = secondaryProgress * initialSize.x;
		secondaryBar.localScale = result;
		tertiaryBar.SetLocalPositionX(initialPosition.x + initialSize.x * (mainProgress + secondaryProgress));
		result.x = tertiaryProgress * initialSize.x;
		tertiaryBar.localScale = result;
	}
}
