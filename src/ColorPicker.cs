/*
 * Fills a horizontal scroll list with one colour swatch per colour and selects the given index.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
	public HorizontalScrollList scrollList;

	public void Init()
	{
		scrollList.Init();
	}

	public void LoadColors(Color[] colors, int selectedIndex)
	{
		// Old swatches go first; bounds are refreshed after all are added, and only then is the
		// selected index focused and forced.
		scrollList.Clear();
		for (int i = 0; i < colors.Length; i++)
		{
			ColorPickerElement colorPickerElement = ColorPickerElement.Create(colors[i]);
			scrollList.AddElement(colorPickerElement.transform);
		}
		scrollList.RefreshEnd();
		scrollList.MoveBoundsBack();
		scrollList.FocusElement(selectedIndex);
		scrollList.ForceCurrentElement(selectedIndex, false);
		scrollList.enabled = true;
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}
}
