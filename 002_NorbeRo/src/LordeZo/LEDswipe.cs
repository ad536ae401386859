namespace LordeZo
{
	/// <summary>
	/// For creating a swiping LED on a micro-controller.  You may create any shape of swipe you might want, by calling the appropriate method.
	/// This class controls the logic.  To add in your hardware runtime method for actually activating the LED, derive from the LEDsetter_baseClass.
	/// </summary>
	public class LEDswipe
	{
		public bool m_bSwipeEnabled;

		private int m_currLED;
		public int m_numSwipeLEDs = -99;
		public int m_trailLen = -99;

		private int m_direction = 1;
		/// <summary>
		/// The cap at 100 keeps a byte from wrapping past 255 back to 0, which would read as "on".
		/// </summary>
		private byte[] m_ageArr;  //updates since an LED was the current one (0 = on, below trail length = dim, capped at 100)
		/// <summary>
		/// Starts at 0 (notset) while real types are 1 to 3, so the first update pushes every LED
		/// to the setter.
		/// </summary>
		private byte[] m_lastBrightnessTypeArr;  //what brightness has it most recently been set to in the last update (index of arr = ledID)

		private LEDsetter_baseClass m_pLEDsetter;

		public const byte LED_BRIGHTNESS_notset = 0; //dont know or (dont care)
		public const byte LED_BRIGHTNESS_off = 1;
		public const byte LED_BRIGHTNESS_on = 2; //if enough memory and pwm available, you could make it finer grained and have just LED_on be a more bright PWM
		public const byte LED_BRIGHTNESS_dim = 3;

		/// <summary>
		/// create a micro-controller LED swiping indicator
		/// </summary>
		/// <param name="numSwipeLEDs">how many LEDs swiping</param>
		/// <param name="pLEDsetter">tell us how to set LEDs @runtime</param>
		public LEDswipe( int numSwipeLEDs, LEDsetter_baseClass pLEDsetter )
		{
			m_pLEDsetter = pLEDsetter;
			m_numSwipeLEDs = numSwipeLEDs;
			// Integer half of the LED count. For example, 8 LEDs give a trail of 4: age 0 is on,
			// ages 1 to 3 are dim, and age 4 and above is off.
			m_trailLen = m_numSwipeLEDs / 2;

			this.m_ageArr = new byte[ m_numSwipeLEDs ];
			this.m_lastBrightnessTypeArr = new byte[ m_numSwipeLEDs ];


			for( int i = 0; i < m_numSwipeLEDs; i++ )
			{

				m_ageArr[i] = 0;
				m_lastBrightnessTypeArr[i] = 0; //0=unset
			} //endfor init each LED


			this.m_bSwipeEnabled = true; //normal default behavior
		} //ctor

		/// <summary>
		/// gives you what brightness (on, off, dim) of a given LED
		/// </summary>
		/// <param name="ledNum">index of the LED</param>
		/// <returns>brightness type, or 99 if the index is out of range</returns>
		public byte GetLEDbrightnessType( int ledNum )
		{
			// 99 is not one of the brightness constants, so callers can tell it apart.
			if( ledNum < 0 || ledNum >= m_numSwipeLEDs ) return 99; //error

			int ledAge = m_ageArr[ledNum];

			if( ledAge == 0 ) 	return LED_BRIGHTNESS_on;
			if( ledAge < m_trailLen ) return LED_BRIGHTNESS_dim;

			return LED_BRIGHTNESS_off;
		} //method

		public void UpdateLEDswipe_ifItisEnabled() //during each rendering cycle
		{
			// While disabled, ages and the current LED are frozen, and no setter calls are made.
			if( !m_bSwipeEnabled ) return;

			// m_currLED starts at 0, so the first update lights LED 1. At the top end the index is
			// clamped back to n-1, so that LED stays current for two updates. LED 0 flips
			// direction on arrival and is current for one.
			if( this.m_direction > 0 )
			{
				this.m_currLED++;
				if( this.m_currLED >= m_numSwipeLEDs )
				{
					this.m_currLED = m_numSwipeLEDs - 1;
					this.m_direction = -m_direction;
				}
			}
			else
			{
				this.m_currLED--;
				if( this.m_currLED <= 0 )
				{
					this.m_currLED = 0;
					this.m_direction = -m_direction;
				}
			}

			//reset the current LED's age, age all others
			for( int i = 0; i < this.m_numSwipeLEDs; i++ )
			{
				if( i == this.m_currLED ) m_ageArr[i] = 0;
				else
				{
					// Only LEDs other than the current one age; the current one is reset to 0.
					m_ageArr[i]++;
					if( m_ageArr[i] >= 100 ) m_ageArr[i] = 100;  //100=full off.
				}
			} //endfor each LED age

			//now light up or darken each LED based on its new age
			for( int i = 0; i < this.m_numSwipeLEDs; i++ )
			{

				byte rendBrightType = GetLEDbrightnessType( i );
				//only update LED if brightness state has changed
				if( rendBrightType != m_lastBrightnessTypeArr[i] )
				{
					m_pLEDsetter.LightUpSwipeLED( i, rendBrightType );
				}
					
				// Records the state even when unchanged, so the next pass compares against what
				// was last rendered.
				this.m_lastBrightnessTypeArr[i] = rendBrightType;

			} //endfor each LED

		} //method
	} //class
} //ns
