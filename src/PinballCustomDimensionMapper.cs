using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Pinball critters implementation of ICustomDimensionMapper. 
/// This class is responsible for resolving the keys of the predefined custom dimensions we care about in 
/// Upsight into their corresponding index numbers. When called, it should return a list of all values 
/// that have been registered on the dashboard of the current project.
/// </summary>
public class PinballCustomDimensionMapper : ICustomDimensionMapper {

	public PinballCustomDimensionMapper() {
	}

	public IEnumerable<KeyValuePair<string, bool>> BooleanDimensions {
		get {
			return Enumerable.Empty<KeyValuePair<string, bool>>();
		}
	}

	public IEnumerable<KeyValuePair<string, string>> StringDimensions {
		get {
			return Enumerable.Empty<KeyValuePair<string, string>>();
		}
	}
}
