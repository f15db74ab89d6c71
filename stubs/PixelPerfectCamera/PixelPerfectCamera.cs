// Stand-in for the Pixel Perfect Camera plug-in: nothing is rendered, so the camera component only
// holds its settings; and the Vector3.xy() helper PixelSnap uses.
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{
	public bool retroSnap;
	public float assetsPixelsPerUnit = 100f;
}

public static class PixelPerfectVectorExtensions
{
	public static Vector2 xy(this Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}
}
