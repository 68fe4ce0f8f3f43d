namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Defines the conversion type.
	/// </summary>
	public enum ConversionType
	{
		/// <summary>
		/// information not attainable
		/// </summary>
		eConversionTypeUnspec = -1

		/// <summary>
		/// No conversion.
		/// 
		/// phys = int
		/// </summary>
		, eIdentity = 0

		/// <summary>
		/// Only linear function.
		/// 
		/// phys = int * f + o
		/// </summary>
		, eLinear

		/// <summary>
		/// Generic rational function.
		/// 
		/// if(p1==0 && p4==0 && p5==0 && p6==0):
		/// 	phys = (p2 - p3*int) / (p3*int - p1)
		/// 
		/// else if(p1==0 && p2==0 && p3==0 && p4==0):
		/// 	phys = (p5 * int^2 + p6 * int) / (1e-17) (since div 0 is not defined return max double)
		/// 
		/// else:
		/// 	phys = (p1 * int^2 + p2 * int + p3) / (p4 * int^2 + p5*int + p6)
		/// </summary>
		, eRational

		/// <summary>
		/// Algebraic function (commonly given as formulas in 3.x file format)
		/// e.g. calculated := "2*X1+Y12"
		/// Limitations:
		/// First version only without a library of user defined functions (max, min, interpol, sin, ...)
		/// First version only allowed to access the conversion input data (e.g. channel "calculated" uses data from channel "X1" and "Y12")
		/// </summary>
		, eAlgebraic

		/// <summary>
		/// Value to value tabular look up with interpolation.
		/// </summary>
		, eValue2ValueInterpol

		/// <summary>
		/// Value to value tabular look up without interpolation.
		/// </summary>
		, eValue2ValueNoInterpol

		/// <summary>
		/// Value range to value tabular look up.
		/// </summary>
		, eValueRange2Value

		/// <summary>
		/// Value to text/scale conversion table.
		/// </summary>
		, eValue2Text

		/// <summary>
		/// Value range to text/scale conversion table.
		/// </summary>
		, eValueRange2Text

		/// <summary>
		/// Text to value conversion table.
		/// </summary>
		, eText2Value

		/// <summary>
		/// Text to text translation table.
		/// </summary>
		, eText2Text

		/// <summary>
		/// Same as value to text table (see above), but all bits of unsigned value of the signal represent single bit wise coded strings, multiple bits together can result in more than one string in the output. Bitfield Text Table value to text conversions only for unsigned integers (no floating point)! The first two bits hace a special meaning: 0 - use first_compu_tab in second_compu_tab, 1 - use second_compu_tab in first_compu_tab. Default  0
		/// </summary>
		, eBitFieldTextTable

		//! polynomial function
		/*!
		 *  <long_identifier>    \htmlonly<a href='$(HASH)General_x0020_Conversion_x0020_Rules'>$(LTE)\htmlonly<b>2.8.3.12 General Conversion Rules</b>$(LTE)/b$(GTE)\htmlonly$(LTE)/a$(GTE)\endhtmlonly\endxmlonly\endlatexonly\endlatexonly
		 *  Only polynomial function.
		 *  phys = p1 + p2*int + p3 * int^2 ,...,  + p(n+1) * int^n \nopdfhypertarget{[Abstract_x0020_Calibration_x0020_Model]}{}
		 */
		, ePolynomial = 97

		//! exponential function
		/*!
		 *  \ref eConversionTypes "conversion types" ::eExponential : Only exponential function.\n
		 * phys := p1*exp((int-p4)/p2)+p3
		 */
		, eExponential

		//! logarithmic function
		/*!
		 *  \ref eConversionTypes "conversion types" ::eLogarithmic : Only logarithmic function.\n
		 * phys := p1*ln((int-p4)/p2)+p3 \nopdfhypertarget{[Worked_x0020_examples]}{}\n
		 */
		, eLogarithmic
	}
}
