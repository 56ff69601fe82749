namespace ProGrids
{
	/// <summary>Axis flags.</summary>
	public enum Axis
	{
		/// <summary>No axis.</summary>
		None = 0,
		
		/// <summary>X axis.</summary>
		X = 1 << 0,
		
		/// <summary>Y axis.</summary>
		Y = 1 << 1,
		
		/// <summary>Z axis.</summary>
		Z = 1 << 2,

		/// <summary>Negative X axis.</summary>
		NegX = 1 << 3,

		/// <summary>Negative Y axis.</summary>
		NegY = (1 << 1) + (1 << 2) + (1 << 4),

		/// <summary>Negative Z axis.</summary>
		NegZ = (1 << 1) + (1 << 4) + (1 << 5)
	}

	/// <summary>
	/// Snapping unit measurements.
	/// </summary>
	public enum SnapUnit
	{
		/// <summary>Meters.</summary>
		Meter,

		/// <summary>Centimeters.</summary>
		Centimeter,

		/// <summary>Millimeters.</summary>
		Millimeter,

		/// <summary>Inches.</summary>
		Inch,

		/// <summary>Feet.</summary>
		Foot,

		/// <summary>Yards.</summary>
		Yard,

		/// <summary>Parsecs.</summary>
		Parsec
	}
}
