// Stand-in for the Boo runtime's RuntimeServices (not its code): the helpers decompiled UnityScript calls.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // UnityScript's "+" with a string on either side: concatenation.
        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
        public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
        public static string op_Addition(object lhs, string rhs) { return lhs + rhs; }

        /// <summary>UnityScript's "==": numbers of any type compare by value, anything else by Equals.</summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == rhs) return true;
            if (lhs == null || rhs == null) return false;
            if (IsNumber(lhs) && IsNumber(rhs))
            {
                if (lhs is decimal || rhs is decimal)
                    return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
                return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
            }
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Converts value to toType as UnityScript does: a value already of that type as it is; numbers (and bools,
        /// chars, enums) by numeric conversion; otherwise a user-defined implicit or explicit conversion; else a cast error.
        /// </summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null) return null;
            if (toType.IsInstanceOfType(value)) return value;
            Type target = Nullable.GetUnderlyingType(toType) ?? toType;
            if (target.IsEnum && (IsNumber(value) || value is Enum))
                return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if ((IsNumber(value) || value is bool || value is char || value is Enum) && IsPrimitiveTarget(target))
            {
                if (value is Enum) value = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                // a fraction to a whole number drops the fraction, as a cast does
                if ((value is float || value is double || value is decimal) && target != typeof(float)
                    && target != typeof(double) && target != typeof(decimal) && target != typeof(bool))
                    value = Math.Truncate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            MethodInfo op = FindConversion(value.GetType(), target) ?? FindConversion(target, value.GetType(), target);
            if (op != null) return op.Invoke(null, new object[] { value });
            throw new InvalidCastException("Cannot cast from source type '" + value.GetType().FullName
                + "' to destination type '" + toType.FullName + "'.");
        }

        static MethodInfo FindConversion(Type from, Type to) { return FindConversion(from, from, to); }

        // A static op_Implicit/op_Explicit declared on owner taking 'from' (or a base of it) and giving 'to'.
        static MethodInfo FindConversion(Type owner, Type from, Type to)
        {
            foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != "op_Implicit" && m.Name != "op_Explicit") continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from) && to.IsAssignableFrom(m.ReturnType))
                    return m;
            }
            return null;
        }

        static bool IsNumber(object o)
        {
            return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint
                || o is long || o is ulong || o is float || o is double || o is decimal;
        }

        static bool IsPrimitiveTarget(Type t)
        {
            return t.IsPrimitive || t == typeof(decimal);
        }
    }
}
