using System.Collections.Generic;
using System.Linq;

public static class CustomDimensionMapperExtensions
{
	/// <summary>
	/// The boolean dimensions, then the string ones, with their values boxed.
	/// </summary>
	public static IEnumerable<KeyValuePair<string, object>> GetAllDimensions(this ICustomDimensionMapper mapper)
	{
		return mapper.BooleanDimensions.Select(o => new KeyValuePair<string, object>(o.Key, o.Value))
			.Concat(mapper.StringDimensions.Select(o => new KeyValuePair<string, object>(o.Key, o.Value)));
	}
}
