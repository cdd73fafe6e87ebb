/// <summary>
/// Vector field.
/// </summary>
public interface IVectorField
{
	/// <summary>
	/// Returns the field's vector at a point, for example a force to apply there.
	/// </summary>
	UnityEngine.Vector2 VectorAtPosition(UnityEngine.Vector2 position);
}
