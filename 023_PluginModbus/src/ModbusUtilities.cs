/*
 * Classifies boxed values by their exact runtime type against three fixed type sets, to tell
 * integers, floating-point numbers and signed numbers apart.
 */
namespace Plugin_Modbus
{
    using System;
    using System.Collections.Generic;
    using Ctrl = System.Windows.Forms.Control;

    using Cet.IO;
    using Cet.IO.Protocols;

    public static class ModbusUtilities
    {
        // .NetFramework for some reason doesn't export a function to determine if something is a number type
        // so let's make one.
        public static bool IsNumber(Object obj) {
            // True for any value whose type is in IntTypes or FloatTypes; null gives false.
            return IsInt(obj) || IsFloat(obj);
        }
        public static HashSet<Type> FloatTypes = new HashSet<Type>() {
            typeof(float),  typeof(double)
        };
        /// <summary>
        /// char counts as an integer; repeated entries collapse in the set, so only membership
        /// matters.
        /// </summary>
        public static HashSet<Type> IntTypes = new HashSet<Type>() {
            typeof(short), typeof(int), typeof(long), typeof(char), typeof(ushort), typeof(uint), typeof(ulong),
            typeof(byte), typeof(char), typeof(byte), typeof(sbyte), typeof(int), typeof(uint), typeof(short), typeof(ushort), typeof(long), typeof(ulong)
        };
        /// <summary>
        /// float and double are included, so IsTypeSigned reports them as signed, while byte and
        /// char are not.
        /// </summary>
        public static HashSet<Type> SignedTypes = new HashSet<Type>() {
            typeof(short), typeof(int), typeof(long),typeof(sbyte), typeof(int), typeof(short), typeof(long), typeof(float), typeof(double)
        };
        public static bool IsInt(Object obj) {
            if (obj==null) {
                return false;
            }
            // Exact type match only: enums and decimal are in no set, so they give false.
            return IntTypes.Contains(obj.GetType());
        }
        public static bool IsFloat(Object obj) {
            if (obj == null) {
                return false;
            }
            return FloatTypes.Contains(obj.GetType());
        }
        public static bool IsTypeSigned(Object obj) {
            // Needs a non-null value, unlike IsInt and IsFloat, which return false for null.
            return SignedTypes.Contains(obj.GetType()) ? true : false;
        }
    }
}
