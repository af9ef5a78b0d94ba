// Stand-in for the native share plug-in: prints the text and file that the share sheet would get.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	public void ShareScreenshotWithText(string text, string fileName)
	{
		print("NativeShare: " + text + " [" + fileName + "]");
	}
}
