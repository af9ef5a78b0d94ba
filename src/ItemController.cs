/*
 * Fills the shop from a sheet. Load deactivates the old entries, then takes one pooled entry per
 * data row, giving it the row's Ball name, its Cost without commas and its current level from
 * Gameplay. GetItemEntry returns an entry by ball id, which is the row number minus one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemController : MonoBehaviour
{
	[SerializeField] GameObjectPool m_entryPool;

	List<ItemEntry> m_entries = new List<ItemEntry>();

	public void Load(CSVSheet sheet)
	{
		m_entryPool.ClearAll();
		m_entries.Clear();
		// Row 1 is ball 0, the tap.
		for (int row = 1; row < sheet.NumberRow; ++row)
		{
			ItemEntry entry = m_entryPool.New<ItemEntry>();
			entry.SetInfo(row - 1, sheet.GetValue(row, "Ball"), sheet.GetValue(row, "Cost").Replace(",", string.Empty));
			entry.UpdateLevelInfo(Gameplay.Instance.GetBallLevel(row - 1));
			m_entries.Add(entry);
		}
	}

	public ItemEntry GetItemEntry(int id)
	{
		return m_entries[id];
	}
}
