// Stand-in for UnityEngine's physics surface: Ray, RaycastHit, Physics, Collider, BoxCollider, LayerMask. No physics runs here.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		// Nothing is simulated, so a ray hits nothing.
		public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	// The box is centred on the object; rotation and scale are not applied.
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 extents { get => size * 0.5f; set => size = value * 2f; }
		public override Bounds bounds => new Bounds(transform.position, size);
	}

	public struct LayerMask
	{
		// Unity's built-in layers and the project's own layers that the scripts name.
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "HL", "Dialogue", "scroll" };
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(layers, layerName);
	}
}
