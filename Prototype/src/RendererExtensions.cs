/*
 * Extension method reporting whether a renderer's world bounding box overlaps a camera's view
 * frustum.
 */
using UnityEngine;

public static class RendererExtensions
{
	public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
	{
		var planes = GeometryUtility.CalculateFrustumPlanes(camera);
		// This tests the axis-aligned bounds rather than actual pixels, so occluded objects still
		// count.
		return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
	}
}
