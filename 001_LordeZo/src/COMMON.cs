namespace LordeZo
{
	/// <summary>
	/// Imported with "using static" by several controls; it holds no LimitDouble, which comes
	/// from NorbeRo.MATH.
	/// </summary>
	public static class COMMON
	{
	}
}
