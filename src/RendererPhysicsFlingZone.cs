/*
 * Each frame, gives ControlRenderer EnabledMaterial while the fling zone's CanFlingDispatcher is
 * enabled. Otherwise, or when no zone is set, it gets DisabledMaterial.
 */
using UnityEngine;

[AddComponentMenu("Animation/Renderer Fling Zone")]
public class RendererPhysicsFlingZone : MonoBehaviour 
{
	public PhysicsFlingZone FlingZone;
	public Renderer ControlRenderer;
	public Material EnabledMaterial;
	public Material DisabledMaterial;
	
	void Update () 
	{
		if (ControlRenderer != null)
		{
			bool enabled = false;
			
			if (FlingZone != null && FlingZone.CanFlingDispatcher.IsEnabled)
			{
				enabled = true;
			}
			if (enabled)
			{
				ControlRenderer.material = EnabledMaterial;
			}
			else
			{
				ControlRenderer.material = DisabledMaterial;
			}
		}
	}
}
