/*
 * Reuses objects for each prefab index. NewBall activates an inactive copy of m_prefabs[id],
 * making a new copy only when none is free, and returns the copy's component. New uses index 0,
 * and ClearAll deactivates every copy so that later calls reuse it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
	[SerializeField] GameObject[] m_prefabs;

	Dictionary<int, List<GameObject>> m_objects = new Dictionary<int, List<GameObject>>();

	public T NewBall<T>(int id)
	{
		if (!m_objects.ContainsKey(id))
		{
			m_objects[id] = new List<GameObject>();
		}
		GameObject obj = m_objects[id].FirstOrDefault(o => !o.activeSelf);
		if (obj == null)
		{
			obj = Instantiate(m_prefabs[id]);
			m_objects[id].Add(obj);
		}
		obj.SetActive(true);
		return obj.GetComponent<T>();
	}

	public T New<T>()
	{
		return NewBall<T>(0);
	}

	public void ClearAll()
	{
		foreach (GameObject obj in m_objects.Values.SelectMany(list => list))
		{
			obj.SetActive(false);
		}
	}
}
