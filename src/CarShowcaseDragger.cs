using UnityEngine;

public class CarShowcaseDragger : Touchable
{
	public CarShowcase carShowcase;

	private Vector2 lastTouchPos;

	private Vector2 normalizationFactor;

	/// <summary>
	/// Drag deltas are scaled to a 1024 by 768 reference so the rotation speed for a swipe across
	/// the screen does not depend on resolution; on a 2048-wide screen the factor is 0.5 and the
	/// delta halves.
	/// </summary>
	private void Awake()
	{
		normalizationFactor = new Vector2(1024f / (float)Screen.width, 768f / (float)Screen.height);
		if (Mathf.Approximately(normalizationFactor.x, 0f))
		{
			normalizationFactor.x = 1f;
		}
		if (Mathf.Approximately(normalizationFactor.y, 0f))
		{
			normalizationFactor.y = 1f;
		}
	}

	public override void OnTouchDown()
	{
		base.OnTouchDown();
		lastTouchPos = Input.mousePosition;
		carShowcase.Pressed();
	}

	public override void OnTouchUp()
	{
		base.OnTouchUp();
		carShowcase.Released();
	}

	public override void OnTouchDrag()
	{
		base.OnTouchDrag();
		Vector2 delta = (Vector2)Input.mousePosition - lastTouchPos;
		delta.x *= normalizationFactor.x;
		delta.y *= normalizationFactor.y;
		carShowcase.Dragged(delta);
		lastTouchPos = Input.mousePosition;
	}
}
