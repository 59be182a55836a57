/*
 * List item that stores its ID and owning CompactList, reports presses back to it, and dims its
 * picture when toggled off.
 */
using UnityEngine;

public class CompactListItem : MonoBehaviour
{
	public CompactList control;

	public string itemId;

	public SpriteRenderer pic;

	public float width = 50f;

	public void Setup(CompactList control, string itemId)
	{
		this.control = control;
		this.itemId = itemId;
	}

	public void Toggle(bool itemEnabled)
	{
		if ((bool)pic)
		{
			pic.SetSpriteAlpha(itemEnabled ? 1f : 0.5f);
		}
	}

	private void PressedAction()
	{
		control.ItemPressed(itemId);
	}
}
