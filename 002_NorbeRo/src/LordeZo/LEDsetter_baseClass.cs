namespace LordeZo
{
	/// <summary>
	/// To create a LEDsetter, derive from this class and override its method, then pass an instance of your class into the LEDswipe instance.  
	/// The LEDswipe instance uses a virtual method at run-time to set any needed LED.
	/// </summary>
	public class LEDsetter_baseClass
	{
		/// <summary>
		/// The default does nothing, so an unoverridden setter lets the swipe run with no visible
		/// output.
		/// </summary>
		public virtual void LightUpSwipeLED( int LEDindex, int brightnessType ) {}
	}
}
