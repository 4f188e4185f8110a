/*
 * Builds runtime types from name and type lists with Reflection.Emit. GenerateClass emits a public
 * class with a private backing field and a get/set property for each entry, plus a GetProperties
 * method that returns the entry names. GenerateEnum emits an int-based enum with one literal per
 * entry. Each call defines its own run-only dynamic assembly, so two types made with the same name
 * are still distinct types. LoadInteger is the shared helper that pushes integer constants into
 * the emitted IL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;


namespace Plugin_OPCUA
{
    public class DynamicTypeCreator
    {
        /// <summary>
        /// Every class from GenerateClass implements this, so a caller can get a generated object's
        /// property names by casting to it.
        /// </summary>
        public interface ITempData
        {
            string[] GetProperties();
        }

        /// <summary>
        /// For [("Temp", double), ("Name", string)] the result has properties Temp and Name backed
        /// by fields Temp_ and Name_, and GetProperties returns {"Temp", "Name"} in list order.
        /// </summary>
        public static Type GenerateClass(string className, List<KeyValuePair<string, Type>> properties)
        {
            AssemblyName assemblyName = new AssemblyName();
            assemblyName.Name = "TempAssembly.dll";

            AppDomain myDomain = AppDomain.CurrentDomain;
            AssemblyBuilder myAsmBuilder = myDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
            ModuleBuilder myModBuilder = myAsmBuilder.DefineDynamicModule(assemblyName.Name);
            TypeBuilder myTypeBuilder = myModBuilder.DefineType(className, TypeAttributes.Public, typeof(object), new Type[] { typeof(ITempData) });

            // FamANDAssem and Family OR together to the Public access value. Virtual is needed so
            // this method can implement ITempData.GetProperties by name and signature.
            MethodBuilder method = myTypeBuilder.DefineMethod("GetProperties", MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Virtual, typeof(string[]), Type.EmptyTypes);
            ILGenerator methodIL = method.GetILGenerator();
            // Local 0 holds the new array while each element is stored, then it is loaded again as
            // the return value.
            methodIL.DeclareLocal(typeof(string[]));

            LoadInteger(methodIL, properties.Count);

            methodIL.Emit(OpCodes.Newarr, typeof(string));
            methodIL.Emit(OpCodes.Stloc_0);

            // Each pass pushes the array, the index and the name, which are the three operands
            // Stelem_Ref consumes.
            for (int i = 0; i < properties.Count; i++)
            {
                methodIL.Emit(OpCodes.Ldloc_0);
                LoadInteger(methodIL, i);
                methodIL.Emit(OpCodes.Ldstr, properties[i].Key);
                methodIL.Emit(OpCodes.Stelem_Ref);
            }

            methodIL.Emit(OpCodes.Ldloc_0);
            methodIL.Emit(OpCodes.Ret);

            // These accessors get the same Public access as above, and SpecialName and HideBySig
            // are the flags used for property accessors.
            MethodAttributes propertyMethodAttributes = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
            foreach (KeyValuePair<string, Type> item in properties)
            {
                // The trailing underscore keeps the field name apart from the property name.
                FieldBuilder field = myTypeBuilder.DefineField(item.Key + "_", item.Value, FieldAttributes.Private);
                PropertyBuilder property = myTypeBuilder.DefineProperty(item.Key, System.Reflection.PropertyAttributes.HasDefault, item.Value, null);

                MethodBuilder get = myTypeBuilder.DefineMethod("get_" + item.Key, propertyMethodAttributes, item.Value, Type.EmptyTypes);
                ILGenerator getIL = get.GetILGenerator();
                getIL.Emit(OpCodes.Ldarg_0);
                getIL.Emit(OpCodes.Ldfld, field);
                getIL.Emit(OpCodes.Ret);

                property.SetGetMethod(get);

                MethodBuilder set = myTypeBuilder.DefineMethod("set_" + item.Key, propertyMethodAttributes, null, new Type[] { item.Value });
                ILGenerator setIL = set.GetILGenerator();
                setIL.Emit(OpCodes.Ldarg_0);
                setIL.Emit(OpCodes.Ldarg_1);
                setIL.Emit(OpCodes.Stfld, field);
                setIL.Emit(OpCodes.Ret);

                property.SetSetMethod(set);
            }

            return myTypeBuilder.CreateType();
        }

        /// <summary>
        /// Literals are defined in list order with the given values, on an int underlying type.
        /// </summary>
        public static Type GenerateEnum(string enumName, List<KeyValuePair<string, int>> elements)
        {
            AssemblyName assemblyName = new AssemblyName();
            assemblyName.Name = "TempAssembly.dll";

            AppDomain myDomain = AppDomain.CurrentDomain;
            AssemblyBuilder myAsmBuilder = myDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
            ModuleBuilder myModBuilder = myAsmBuilder.DefineDynamicModule(assemblyName.Name);
            EnumBuilder myEnumBuilder = myModBuilder.DefineEnum(enumName, TypeAttributes.Public, typeof(int));

            for (int i = 0; i < elements.Count; i++)
            {
                myEnumBuilder.DefineLiteral(elements[i].Key, elements[i].Value);
            }

            return myEnumBuilder.CreateType();
        }

        /// <summary>
        /// Emits the shortest ldc.i4 form for the value: 0 to 8 and -1 have dedicated opcodes, -128
        /// to 127 use the one-byte operand, and anything else uses the four-byte operand. For
        /// example, 20 becomes Ldc_I4_S 20 and 300 becomes Ldc_I4 300.
        /// </summary>
        private static void LoadInteger(ILGenerator il, int index)
        {
            switch (index)
            {
                case 0: il.Emit(OpCodes.Ldc_I4_0); break;
                case 1: il.Emit(OpCodes.Ldc_I4_1); break;
                case 2: il.Emit(OpCodes.Ldc_I4_2); break;
                case 3: il.Emit(OpCodes.Ldc_I4_3); break;
                case 4: il.Emit(OpCodes.Ldc_I4_4); break;
                case 5: il.Emit(OpCodes.Ldc_I4_5); break;
                case 6: il.Emit(OpCodes.Ldc_I4_6); break;
                case 7: il.Emit(OpCodes.Ldc_I4_7); break;
                case 8: il.Emit(OpCodes.Ldc_I4_8); break;
                case -1: il.Emit(OpCodes.Ldc_I4_M1); break;
                default:
                    if (-128 <= index && index <= 127)
                    {
                        il.Emit(OpCodes.Ldc_I4_S, (sbyte)index);
                    }
                    else
                    {
                        il.Emit(OpCodes.Ldc_I4, index);
                    }
                    break;
            }
        }
    }
}
