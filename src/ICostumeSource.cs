/// <summary>
/// Looks up costume piece info by CostumeType and lists the overridden types.
/// </summary>
public interface ICostumeSource : GameInterfaceSource<ICostumeSource>
{
	CostumePieceInfo CostumePieceInfoForType(CostumeType type);
	System.Collections.Generic.IEnumerable<CostumeType> AllOverriddenCostumeTypes {get;}
}
