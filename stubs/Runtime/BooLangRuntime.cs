// Stand-in for the Boo script runtime (Boo.Lang.Runtime): only the coercion that src/ calls.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Returns the value as the given type, converting it where it isn't one already.</summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			return Convert.ChangeType(value, toType);
		}
	}
}
