/*
 * MakeExplosion finds an active SpecialEffectsScript and places one pooled piece at the given
 * position, in the given colour. It then starts a coroutine that hides the piece after half a
 * second, which frees the piece for the pool to reuse.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class SpecialEffectsScript : MonoBehaviour
{
	[SerializeField] GameObjectPool m_piecePool;

	public static void MakeExplosion(Vector3 position, Color color)
	{
		SpecialEffectsScript effects = FindObjectOfType<SpecialEffectsScript>();
		UIPolygon piece = effects.m_piecePool.New<UIPolygon>();
		piece.transform.position = position;
		piece.color = color;
		effects.StartCoroutine(effects.Hide(piece.gameObject));
	}

	IEnumerator Hide(GameObject piece)
	{
		yield return new WaitForSeconds(0.5f);
		piece.SetActive(false);
	}
}
