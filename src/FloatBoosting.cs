using UnityEngine;

public class FloatBoosting : MonoBehaviour
{
	// A button passes the booster as an int.
	public void OnBooster(int type)
	{
		if (Gameplay.Instance.boosterCooldowns[type] < 0)
		{
			Gameplay.Instance.OnActiveBooster((BoosterType)type);
		}
	}
}
