/// <summary>
/// Shows a flags enum field as a mask in the inspector; nothing reads it at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class EnumMaskAttribute : UnityEngine.PropertyAttribute
{
}
