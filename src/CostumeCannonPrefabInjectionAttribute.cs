/// <summary>
/// Marks the costume cannon prefab field for the editor's post-processor; nothing reads it at run
/// time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class CostumeCannonPrefabInjectionAttribute : System.Attribute
{
}
