// Stands in for Unity UI Extensions' HorizontalScrollSnap (UnityEngine.UI.Extensions): a paged scroll view that
// keeps the screen it was set to; nothing scrolls or is drawn.
namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
		int currentScreen;

		public void SetScreen(int screenIndex)
		{
			currentScreen = screenIndex;
		}
	}
}
