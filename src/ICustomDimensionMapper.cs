/// <summary>
/// Exposes custom dimensions as key-value pairs, split into boolean-valued and string-valued
/// sequences.
/// </summary>
public interface ICustomDimensionMapper
{
	System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string,bool>> BooleanDimensions {get;}
	System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string,string>> StringDimensions {get;}
}
