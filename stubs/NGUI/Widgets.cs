// Stand-in for the UI toolkit's widgets: they hold what the scripts set (sprite names and atlases,
// label texts, colours and alpha, fill amounts, panel clip ranges, the root's scaling) and draw
// nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	public string spriteName;
	public UIAtlas atlas;

	public virtual Type type
	{
		get { return Type.Simple; }
	}
}

public class UISlicedSprite : UISprite
{
	public override Type type
	{
		get { return Type.Sliced; }
	}
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1.0f;

	public override Type type
	{
		get { return Type.Filled; }
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 720;
}

public class UICamera : MonoBehaviour
{
	/// <summary>The camera that sent the current event: the scene's camera.</summary>
	public static Camera currentCamera
	{
		get { return Camera.main; }
	}
}
