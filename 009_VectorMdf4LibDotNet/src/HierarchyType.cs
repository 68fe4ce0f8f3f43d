namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Type of a hierarchy level
	/// </summary>
	public enum HierarchyType
	{
		/// <summary>
		/// Negative values mark an unknown type; valid types are 0 to 8.
		/// </summary>
		eHierarchyTypeUnspec = -1
		, eGroup = 0
		, eFunction = 1
		, eStructure = 2
		, eMapList = 3
		, eInputVariables = 4
		, eOutputVariables = 5
		, eLocalVariables = 6
		, eCalibrationDef = 7
		, eCalibrationRef = 8
	}
}
