/*
 * Sets a bool animator parameter to whether the parent RendererCostumeSelector reports active
 * cannons, and to false when there is none.
 */
using UnityEngine;

public class RendererCostumeCannon : MonoBehaviour 
{
	[LimitAnimParameter(LimitAnimParameterType.Bool)]
	public AnimParameterSelector IsActive;
	
	
	RendererCostumeSelector parentComponent;
	
	// Update is called once per frame
	void Update () 
	{		
		// The parent is searched for each frame until one is found, and is then kept.
		if (parentComponent == null)
		{
			parentComponent = GetComponentInParent<RendererCostumeSelector>();
		}
		
		if (parentComponent != null && parentComponent.CannonsAreActive)
		{
			IsActive.ApplyBool(true);
		}
		else
		{
			IsActive.ApplyBool(false);
		}
	}
}
