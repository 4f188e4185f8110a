/*
 * Copies public instance properties and fields from one object onto another, possibly of a
 * different type, by matching member names and converting values where the types differ.
 * CopySimilarTypes walks the source's members. CopyValueToDest picks the destination property, or
 * a field when no property matches, and chooses between a deep copy, a rebuilt collection or a
 * conversion. GetValueBetweenTypes does the scalar conversions. Nested class members and
 * collection elements recurse back into CopySimilarTypes, and a per-thread list of sources in
 * progress stops cycles. Any exception other than OutOfMemoryException on one member is swallowed,
 * so the other members still copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DataHubPlugin.Helpers
{
    public class CopyHelper
    {
        /// <summary>
        /// Per-thread stack of the source objects whose copy is under way. ThreadStatic fields
        /// start null on every thread, which is why CopySimilarTypes creates the list lazily.
        /// </summary>
        [ThreadStatic]
        private static List<object> sourcesInProgress;

        public static void CopySimilarTypes(object dest, object src, bool copyCollections = false)
        {
            if (sourcesInProgress == null)
                sourcesInProgress = new List<object>();
            // Sources are compared by reference. If A.Child.Parent is A, the recursion into Parent
            // stops here, and the nested destination object stays as it was created, with no
            // members copied.
            if (src != null && sourcesInProgress.Any(o => ReferenceEquals(o, src)))
                return;
            // A null src is pushed too: src.GetType() then throws, the outer catch swallows it and
            // the finally pops it, so nothing is copied.
            sourcesInProgress.Add(src);
            try
            {
                PropertyInfo[] srcProps = src.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                PropertyInfo[] dstProps = dest.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                FieldInfo[] srcFields = src.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                FieldInfo[] dstFields = dest.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

                foreach (PropertyInfo p in srcProps)
                {
                    try
                    {
                        // A property without a getter throws here, and the catch below skips it.
                        ParameterInfo[] propParams = p.GetMethod.GetParameters();
                        if (propParams.Length == 0)
                        {
                            // Parameters Length will only exceed 0 on indexers, which is an advanced feature we ignore for now
                            CopyValueToDest(p.Name, p.GetValue(src), dest, dstProps, dstFields, copyCollections);
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        // Only out-of-memory is rethrown. Any other failure skips just this member
                        // and the loop goes on.
                        throw;
                    }
                    catch { }
                }

                foreach (FieldInfo f in srcFields)
                {
                    try
                    {
                        CopyValueToDest(f.Name, f.GetValue(src), dest, dstProps, dstFields, copyCollections);
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch { }
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // Nested calls push and pop in strict order, so the last entry is always this
                // call's src.
                sourcesInProgress.RemoveAt(sourcesInProgress.Count - 1);
            }
        }

        private static void CopyValueToDest(string name, object value, object dest, PropertyInfo[] dstProps, FieldInfo[] dstFields, bool copyCollections = false)
        {
            // Names are matched case-sensitively. A destination property wins over a destination
            // field of the same name, because fields are only tried in the final else branch.
            PropertyInfo dstPropMatch = dstProps.FirstOrDefault(p => p.Name == name);
            // A boxed Nullable<T> has the runtime type T, so valueType ends up as the value's own
            // runtime type, or null when value is null.
            Type valueType = value == null ? null : Nullable.GetUnderlyingType(value.GetType());
            if (valueType != null)
            {
                if (value != null)
                    value = Convert.ChangeType(value, valueType);
            }
            else if (value != null)
                valueType = value.GetType();

            if (dstPropMatch != null && valueType != null)
            {
                // A source that implements ICollection<> is only written when copyCollections is
                // set and the destination property is also a generic collection. Otherwise the
                // return below leaves the destination property untouched.
                if (valueType.GetInterfaces().Any(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ICollection<>)))
                {
                    if (copyCollections && dstPropMatch.PropertyType.GetInterfaces().Any(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ICollection<>)))
                    {
                        Type eltType;
                        MethodInfo addMeth = null;
                        object instanceCollection;
                        if (dstPropMatch.PropertyType.IsArray)
                        {
                            eltType = dstPropMatch.PropertyType.GetElementType();
                            // The source is enumerated once here to size the array and once more
                            // to fill it.
                            instanceCollection = Array.CreateInstance(eltType, (value as IEnumerable).Cast<object>().Count());

                        }
                        else
                        {
                            // The first generic argument is taken as the element type. The
                            // collection needs a public parameterless constructor and an
                            // Add(element) method, as List<Foo> has.
                            eltType = dstPropMatch.PropertyType.GetGenericArguments()[0];
                            addMeth = dstPropMatch.PropertyType.GetMethod("Add", new Type[] { eltType });
                            instanceCollection = Activator.CreateInstance(dstPropMatch.PropertyType);
                        }
                        // A non-array type with no matching Add assigns nothing and reaches the
                        // return below.
                        if (dstPropMatch.PropertyType.IsArray || addMeth != null)
                        {
                            int i = 0;
                            foreach (var val in (value as IEnumerable))
                            {
                                object instanceOfType;
                                // Value types and strings are stored as they are. Any other
                                // element gets a new instance, which needs a parameterless
                                // constructor, filled by a recursive copy. A null source element
                                // yields an empty new instance.
                                if (eltType.IsValueType || eltType == typeof(string))
                                {
                                    instanceOfType = val;
                                }
                                else
                                {
                                    instanceOfType = Activator.CreateInstance(eltType);
                                    CopySimilarTypes(instanceOfType, val, copyCollections);

                                }
                                if (addMeth != null)
                                    addMeth.Invoke(instanceCollection, new object[] { instanceOfType });
                                else
                                {
                                    Array arrayCollection = (Array)instanceCollection;
                                    arrayCollection.SetValue(instanceOfType, i);
                                }
                                i++;
                            }
                            // The destination always receives a fresh collection in place of any
                            // existing one. For example, a List<A> of 3 items copied to a B[]
                            // property becomes a new B[3], each B filled by name from its A.
                            dstPropMatch.SetValue(dest, instanceCollection);
                            return;
                        }
                    }
                    return;
                }
            }
            if (dstPropMatch != null)
            {
                Type dstBaseType = Nullable.GetUnderlyingType(dstPropMatch.PropertyType);
                if (dstBaseType == null)
                    dstBaseType = dstPropMatch.PropertyType;
                // Two non-string reference types are copied member by member, not assigned, so the
                // destination keeps its own object.
                if (valueType != null && dstBaseType != null && valueType.IsClass && dstBaseType.IsClass && valueType != typeof(string) && dstBaseType != typeof(string))
                {
                    // An existing nested destination object is reused, so its identity and any
                    // unmatched members survive. Only a null one is replaced by a new instance.
                    object dstInstance = dstPropMatch.GetValue(dest);
                    if (dstInstance == null)
                    {
                        dstInstance = Activator.CreateInstance(dstBaseType);
                        dstPropMatch.SetValue(dest, dstInstance);
                    }
                    CopySimilarTypes(dstInstance, value, copyCollections);

                }
                else
                {
                    // A null value has a null valueType, so GetValueBetweenTypes returns null and
                    // the property is set to null.
                    object outVal = GetValueBetweenTypes(dstBaseType, valueType, value);
                    dstPropMatch.SetValue(dest, outVal);
                }
            }
            else
            {
                // Fields are never deep-copied. A class value that is not IConvertible goes
                // through GetValueBetweenTypes unchanged, so the field shares the source's
                // reference.
                FieldInfo dstFieldMatch = dstFields.FirstOrDefault(p => p.Name == name);
                if (dstFieldMatch != null)
                {
                    Type dstBaseType = Nullable.GetUnderlyingType(dstFieldMatch.FieldType);
                    if (dstBaseType == null)
                        dstBaseType = dstFieldMatch.FieldType;

                    object outVal = GetValueBetweenTypes(dstBaseType, valueType, value);
                    dstFieldMatch.SetValue(dest, outVal);
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins. Exceptions from a failed Parse or
        /// ChangeType propagate to the per-member catch in CopySimilarTypes, which leaves that
        /// member unchanged.
        /// </summary>
        private static object GetValueBetweenTypes(Type baseDstType, Type baseSrcType, object value)
        {
            object outVal;
            if (value == null)
                outVal = null;
            else if (baseDstType.IsEnum && baseSrcType.IsEnum && baseDstType != baseSrcType)
            {
                // attempt to take the underlying semantic as a string and re-map between the destination and source enums
                // note that this can only guarantee success if there exists a mapping of strings to enum values between both source and destination enums
                string originalValCheck = value.ToString();
                // If both parses below fail, outVal stays the boxed int 0.
                outVal = 0;
                try
                {
                    outVal = Enum.Parse(baseDstType, originalValCheck, true);
                }
                catch
                {
                    if (originalValCheck.Contains("_"))
                    {
                        // Retries with the text after the last underscore, so "Color_Red" is
                        // parsed as "Red".
                        originalValCheck = originalValCheck.Substring(originalValCheck.LastIndexOf('_') + 1);
                        try
                        {
                            outVal = Enum.Parse(baseDstType, originalValCheck, true);
                        }
                        catch { }
                    }
                }
            }
            else if (baseDstType.IsEnum)
            {
                if (value is string)
                    outVal = Enum.Parse(baseDstType, value as string, true);
                else
                {
                    // A value from the same enum type also lands here, because the first branch
                    // needs different enum types. For example, 3L becomes int 3, then the member
                    // whose value is 3.
                    outVal = Convert.ToInt32(value);
                    outVal = Enum.ToObject(baseDstType, outVal);
                }
            }
            else if (baseDstType == typeof(string))
                outVal = value.ToString();
            else if (baseSrcType == typeof(string) && baseDstType != typeof(string) && baseDstType.GetMethod("Parse", new Type[] { typeof(string) }) != null)
            {
                // Used when the destination has Parse(string). For example, the string "42" with
                // an int destination calls int.Parse("42").
                MethodInfo parseMethod = baseDstType.GetMethod("Parse", new Type[] { typeof(string) });
                outVal = parseMethod.Invoke(null, new object[] { value });
            }
            else if (baseDstType.GetInterface("ICollection") != null)
            {
                // A destination that implements non-generic ICollection, found by name, gets the
                // same object with no conversion.
                outVal = value;
            }
            else
            {
                // For example, int 5 to double gives 5.0. A value that is not IConvertible is
                // passed through as the same reference.
                if (value is IConvertible)
                    outVal = Convert.ChangeType(value, baseDstType);
                else
                    outVal = value;
            }
            return outVal;
        }
    }
}
