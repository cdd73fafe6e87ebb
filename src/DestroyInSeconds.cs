/*
 * Destroys its GameObject timeDelay seconds after Start.
 */
using UnityEngine;

public class DestroyInSeconds: MonoBehaviour
{
	[SerializeField]
	private float timeDelay;
	
	private void Start ()
	{
		Destroy (gameObject, timeDelay);
	}
	
	private void Update ()
	{
		
	}
}
