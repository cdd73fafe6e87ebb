/// <summary>
/// Chooses cloning items individually or as one group.
/// </summary>
public enum SplinePathCloneBuilderMode
{
	CloneIndividual,
	CloneGroup
}
