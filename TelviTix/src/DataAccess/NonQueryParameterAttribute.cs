/*
 * Marker attribute; ParameterParsing.Parse leaves out any property carrying it.
 */
using System;

namespace DataAccess {
	public class NonQueryParameterAttribute : Attribute
	{
		public NonQueryParameterAttribute() { }
	}
}
