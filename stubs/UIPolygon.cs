// Stand-in for UI Extensions' polygon graphic: only its colour, nothing is drawn.
namespace UnityEngine.UI.Extensions
{
	public class UIPolygon : MonoBehaviour
	{
		public Color color;
	}
}
