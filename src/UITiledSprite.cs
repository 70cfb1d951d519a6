using UnityEngine;

/// <summary>
/// Tiled sprite is sliced sprite's sibling. It can re-use all sliced sprite's functionality, but instead of being stretched
/// its contents will be tiled instead. This class doesn't support 9-slicing.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	// 9-slicing is not supported with tiled sprites
	override public UISprite.Type type { get { return UISprite.Type.Tiled; } }
}
