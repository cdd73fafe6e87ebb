/// <summary>
/// Marks the costume buy modal prefab field for the editor's post-processor; nothing reads it at
/// run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class CostumeBuyModalPrefabInjectionAttribute : System.Attribute
{
}
