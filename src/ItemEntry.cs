/*
 * One shop line. The price is cost × (level + 1), so cost 10 at level 2 gives 30, and OnBuy passes
 * the id and the price to Gameplay.
 */
using BigNumbers;
using UnityEngine;
using UnityEngine.UI;

public class ItemEntry : MonoBehaviour
{
	int m_id;
	string m_name;
	BigNumber m_cost;
	BigNumber m_price;

	public void SetInfo(int id, string name, BigNumber cost)
	{
		m_id = id;
		m_name = name;
		m_cost = cost;
	}

	public void UpdateLevelInfo(int level)
	{
		m_price = m_cost * (level + 1);
		GetComponent<Text>().text = m_name + " Lv:" + level + " price " + m_price.ToString();
	}

	public void OnBuy()
	{
		Gameplay.Instance.OnBuyBall(m_id, m_price);
	}
}
