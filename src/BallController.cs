/*
 * Moves a ball and lets it damage shapes. SetInfo gives the ball its damage and reward factor.
 * Each FixedUpdate resets its velocity to Gameplay.VAR_BALL_SPEED along the direction that
 * SteerToShape returns, and touching a CustomShape calls Hit. Active Speedx2 and Damagex2 boosters
 * double the speed and the damage.
 */
using BigNumbers;
using UnityEngine;

public class BallController : MonoBehaviour
{
	BigNumber m_damage;
	float m_rewardFactor;

	public RectTransform rectTransform
	{
		get { return GetComponent<RectTransform>(); }
	}

	public Rigidbody2D rigidbody2D
	{
		get { return GetComponent<Rigidbody2D>(); }
	}

	public void SetInfo(BigNumber damage, float rewardFactor)
	{
		m_damage = damage;
		m_rewardFactor = rewardFactor;
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		CustomShape shape = collision.gameObject.GetComponent<CustomShape>();
		if (shape != null)
		{
			shape.Hit(m_damage * (Gameplay.Instance.IsActiveBooster(BoosterType.Damagex2) ? 2 : 1), m_rewardFactor);
		}
	}

	void FixedUpdate()
	{
		Vector2 velocity = Gameplay.Instance.SteerToShape(rectTransform.anchoredPosition, rigidbody2D.velocity);
		float speed = Gameplay.VAR_BALL_SPEED * (Gameplay.Instance.IsActiveBooster(BoosterType.Speedx2) ? 2 : 1);
		rigidbody2D.velocity = velocity / velocity.magnitude * speed;
	}
}
