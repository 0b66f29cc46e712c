// Stand-in for the 2D sprite toolkit plug-in (tk2d*): components that keep their state; text bounds from the characters.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public void Commit() { }
	public Bounds GetEstimatedMeshBoundsForString(string str) =>
		new Bounds(Vector3.zero, new Vector3(UnityEngine.UI.TextSize.Width(str), UnityEngine.UI.TextSize.Height(str), 0f));
}

public class tk2dCamera : MonoBehaviour
{
	public Vector2 NativeResolution = new Vector2(1024f, 768f);
	public bool forceResolutionInEditor;
	public float ZoomFactor = 1f;
}

public class tk2dCameraAnchor : MonoBehaviour
{
	public Vector2 AnchorOffsetPixels;
}
