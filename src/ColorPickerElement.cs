/*
 * Spawns a colour swatch from a resource-path prefab and tints its sprite.
 */
using UnityEngine;

public class ColorPickerElement : MonoBehaviour
{
	private const string PrefabPath = "Prefabs/ColorPickerElement";

	public SpriteRenderer sprite;

	public static ColorPickerElement Create()
	{
		return CreationHelper.Spawn<ColorPickerElement>("Prefabs/ColorPickerElement", default(Vector3));
	}

	public static ColorPickerElement Create(Color color)
	{
		ColorPickerElement colorPickerElement = ColorPickerElement.Create();
		colorPickerElement.SetColor(color);
		return colorPickerElement;
	}

	public void SetColor(Color color)
	{
		sprite.color = color;
	}
}
