/*
 * On Awake, multiplies X scale by Device.UIRange divided by designRatio; a UIRange of 16/9 against
 * 4/3 scales by 1.33.
 */
using UnityEngine;

public class HorizontalUIScaler : MonoBehaviour
{
	public float designRatio = 4f / 3f;

	public bool stretchBelowDesignRatio = true;

	private void Awake()
	{
		Vector3 localScale = base.transform.localScale;
		float num = Device.UIRange;
		// With stretching off, values below the design ratio leave the scale unchanged instead of
		// shrinking it.
		if (num < designRatio && !stretchBelowDesignRatio)
		{
			num = designRatio;
		}
		localScale.x *= num / designRatio;
		base.transform.localScale = localScale;
	}
}
