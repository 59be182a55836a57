/*
 * Spawns one item per ID in a centred row, dims all but the active item, and forwards presses to a
 * single callback. Each item calls ItemPressed on its owning list, which invokes the action stored
 * by SetItemPressedAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompactList : MonoBehaviour
{
	public UnityEngine.Object itemPrefab;

	public List<CompactListItem> items = new List<CompactListItem>();

	private Action<string> onItemPressed;

	public void Create(string[] ids)
	{
		ClearExisting();
		for (int i = 0; i < ids.Length; i++)
		{
			CompactListItem compactListItem = CreationHelper.SpawnLocal<CompactListItem>(itemPrefab, base.transform, default(Vector3));
			// The row starts half its total width left of centre; four items of width 50 land at
			// -100, -50, 0 and 50.
			float x = (float)(-ids.Length) * compactListItem.width / 2f;
			compactListItem.transform.SetLocalPositionX(x + compactListItem.width * (float)i);
			compactListItem.Setup(this, ids[i]);
			items.Add(compactListItem);
		}
	}

	public void ClearExisting()
	{
		if (items.Count > 0)
		{
			foreach (CompactListItem item in items)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			items.Clear();
		}
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}

	public void SetItemActive(string id)
	{
		foreach (CompactListItem item in items)
		{
			// Every item whose ID differs is dimmed to half alpha.
			item.Toggle(item.itemId == id);
		}
	}

	public void SetItemPressedAction(Action<string> onItemPressed)
	{
		this.onItemPressed = onItemPressed;
	}

	public void ItemPressed(string itemId)
	{
		if (onItemPressed != null)
		{
			onItemPressed(itemId);
		}
	}
}
