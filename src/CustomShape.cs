using BigNumbers;
using UnityEngine;

public class CustomShape : MonoBehaviour
{
	BigNumber m_hitPoint;
	BigNumber m_reward;

	public void SetInfo(BigNumber hitPoint, BigNumber reward)
	{
		m_hitPoint = hitPoint;
		m_reward = reward;
	}

	public void Hit(BigNumber damage, float rewardFactor)
	{
		// Exp is capped at the hit points left, so a level's exp adds up to its required exp.
		BigNumber exp = damage < m_hitPoint ? damage : m_hitPoint;
		m_hitPoint -= exp;
		Gameplay.Instance.GainExp(exp);
		if (m_hitPoint <= 0)
		{
			Gameplay.Instance.GainGold(m_reward * rewardFactor * (Gameplay.Instance.IsActiveBooster(BoosterType.Goldx2) ? 2 : 1));
			gameObject.SetActive(false);
		}
	}
}
