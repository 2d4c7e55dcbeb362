using UnityEngine;

public static class GUIScaleUtility
{
	public const float WIDTH = 1920f;
	public const float HEIGHT = 1200f;

	// halfway between 4:3 and 16:10
	private const float ASPECT_SPLIT = (4f / 3f + 16f / 10f) / 2f;

	private static int lastWidth;
	private static int lastHeight;
	private static int lastFrame = -1;

	// whether the screen size changed since the previous frame
	public static bool ScreenChanged { get; private set; }

	public static SupportedAspect Aspect
	{
		get
		{
			float aspect = (float)Screen.width / Mathf.Max(Screen.height, 1);
			return aspect < ASPECT_SPLIT ? SupportedAspect.A4x3 : SupportedAspect.A16x10;
		}
	}

	// call at the start of OnGUI
	public static void Update()
	{
		if (lastFrame != Time.frameCount)
		{
			lastFrame = Time.frameCount;
			ScreenChanged = Screen.width != lastWidth || Screen.height != lastHeight;
			lastWidth = Screen.width;
			lastHeight = Screen.height;
		}

		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / WIDTH, Screen.height / HEIGHT, 1f));
	}

	// the mouse position in reference GUI coordinates (origin top left)
	public static Vector2 GetMousePosition()
	{
		Vector3 mouse = Input.mousePosition;
		return new Vector2(
			mouse.x * WIDTH / Mathf.Max(Screen.width, 1),
			(Screen.height - mouse.y) * HEIGHT / Mathf.Max(Screen.height, 1));
	}

	// rect given in percentages of the screen, from its top left corner
	public static Rect GetRectFromPercentage(Rect percentage)
	{
		return GetRectFromPercentage(percentage.x, percentage.y, percentage.width, percentage.height);
	}

	public static Rect GetRectFromPercentage(float x, float y, float width, float height)
	{
		return new Rect(x * WIDTH / 100f, y * HEIGHT / 100f, width * WIDTH / 100f, height * HEIGHT / 100f);
	}

	// rect given in percentages of the screen, from its centre
	public static Rect GetRectFromCenterPercentage(Rect percentage)
	{
		return GetRectFromPercentage(
			percentage.x - percentage.width / 2f,
			percentage.y - percentage.height / 2f,
			percentage.width,
			percentage.height);
	}
}
