// Stand-in for the Boo runtime the JavaScript-like scripting language compiles against: its duck typing rules.
using System;
using System.Globalization;

namespace Boo.Lang
{
	public class DuckTypedAttribute : Attribute { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static Array AddArrays(Type elementType, Array lhs, Array rhs)
		{
			Array result = Array.CreateInstance(elementType, lhs.Length + rhs.Length);
			Array.Copy(lhs, 0, result, 0, lhs.Length);
			Array.Copy(rhs, 0, result, lhs.Length, rhs.Length);
			return result;
		}

		// Numbers of any type (enums too) compare by value, arrays element by element.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null) return false;
			if (lhs is Array a && rhs is Array b) return op_Equality(a, b);
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		public static bool op_Equality(Array lhs, Array rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null || lhs.Length != rhs.Length) return false;
			for (int i = 0; i < lhs.Length; i++) if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i))) return false;
			return true;
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is string s) return s.Length > 0;
			if (value is UnityEngine.Object o) return o;
			if (IsNumber(value)) return Convert.ToDouble(value) != 0;
			return true;
		}

		public static bool UnboxBoolean(object value) => Convert.ToBoolean(value);

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (toType.IsEnum) return Enum.ToObject(toType, Convert.ChangeType(value, Enum.GetUnderlyingType(toType)));
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(decimal) || toType == typeof(string)))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		static bool IsNumber(object o)
		{
			TypeCode code = Type.GetTypeCode(o.GetType());
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}
	}
}
