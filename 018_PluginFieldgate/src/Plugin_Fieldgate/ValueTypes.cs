using System;
using System.Collections.Generic;

namespace Plugin_Fieldgate
{
    /// <summary>
    /// A value type table for Fieldgate data variables.
    /// </summary>
    public class ValueTypes
    {
        /// <summary>
        /// A table of data variables and their types.
        /// </summary>
        public Dictionary<string, Type> ValueTable;

        public static ValueTypes CurrentInstance;

        /// <summary>
        /// Parse a value with the data type specified by its property name.
        /// </summary>
        /// <param name="name">Fieldgate data property name</param>
        /// <param name="value">String value</param>
        /// <returns>An appropriate typed object, or a String if the name
        /// is not found in the value types table.</returns>
        public static object Parse(string name, string value)
        {
            Type t;

            try
            {
                // A missing key throws KeyNotFoundException, which is caught, so unknown names and
                // failed conversions both return the original string.
                t = CurrentInstance.ValueTable[name];
                if (t != null)
                {
                    // ChangeType uses the current culture, so decimal separators depend on the
                    // host locale.
                    return Convert.ChangeType(value, t);
                }
            }
            catch (Exception)
            {
                // nothing
            }

            return value;
        }

        /// <summary>
        /// Returns a DataHub data type, or "Null" if the property name
        /// is not found in the value table.
        /// </summary>
        /// <param name="name">Fieldgate data property name</param>
        /// <returns>DataHub type name for DataPoint.ValueType</returns>
        public static string DataHubType(string name)
        {
            Type t;

            // Only names present in the table get a type; everything else is "Null", which
            // PushData treats as "do not publish".
            if (CurrentInstance.ValueTable.ContainsKey(name) == false)
                return "Null";

            t = CurrentInstance.ValueTable[name];

            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Boolean :
                    return "B";
                case TypeCode.Int16 :
                case TypeCode.Int32 :
                case TypeCode.Int64 :
                case TypeCode.UInt16 :
                case TypeCode.UInt32 :
                case TypeCode.UInt64 :
                    return "I";
                case TypeCode.Single :
                case TypeCode.Double :
                    return "R";
                case TypeCode.Object :
                case TypeCode.Char :
                case TypeCode.String :
                    return "S";
                default :                
                    return "Null";
            }
        }

        /// <summary>
        /// Constructor hidden.
        /// </summary>
        private ValueTypes()
        {
            ValueTable = new Dictionary<string, Type>();

            // Keys must be unique; a duplicate Add throws inside the static constructor, making
            // the whole type unusable.
            ValueTable.Add("MessageStatusRegister_ModuleAutoCalOut", typeof(bool));
            ValueTable.Add("MessageStatusRegister_ModuleBackupOut", typeof(bool));
            ValueTable.Add("MessageStatusRegister_ModuleErrorOut", typeof(bool));
            ValueTable.Add("MessageStatusRegister_ModuleFollowsOut", typeof(bool));
            ValueTable.Add("MessageStatusRegister_ModuleToleranceExceeded", typeof(bool));
            ValueTable.Add("MessageStatusRegister_ModuleTuneStartupOut", typeof(bool));
            ValueTable.Add("MessageStatusRegister_Reserved0", typeof(bool));
            ValueTable.Add("MessageStatusRegister_Reserved7", typeof(bool));
            ValueTable.Add("MessageStatusRegister_SelftestOut", typeof(bool));
            ValueTable.Add("MessageStatusRegister_SensorbreakOut", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_AdaptiveOvershootOut", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_AuxOverTempOut", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_ChamberOverTempOut", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_FrameOverTempOut", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_HeaterBreakMAX", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_LoadsToleranceMAX", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_LoadsToleranceMode", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_LoadsToleranceMW", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_Reserved06", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_Reserved30", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_ProcessValueOverTempOut", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_ChamberOverTempStatusOut", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_ObservationMaxLimitOut", typeof(bool));
            ValueTable.Add("OverTempStatusRegister_TimeOutOut", typeof(bool));
        }

        /// <summary>
        /// Creates the shared instance.
        /// </summary>
        static ValueTypes()
        {
            // Built once per AppDomain before first use, so CurrentInstance is never null unless
            // reassigned.
            CurrentInstance = new ValueTypes();
        }
    }
}
