/*
 * Converts a comma-separated string of enum names into an IList of T values, one per segment, in
 * order. The static constructor raises a trace failure when T is not an enum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using EvdaZa.Diagnostics;

namespace EvdaZa
{
    /// <summary>
    /// Represents many enum data converter. It can combine many enum values as a comma separated enum value list.
    /// </summary>
    /// <typeparam name="T">Enum type</typeparam>
    [ExcludeFromCodeCoverage]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes", Justification = "T must include enum type")]
    public class EnumValueListConverter<T> : TypeConverter
         where T : struct
    {
        static EnumValueListConverter()
        {
            Trace.SetMark(typeof(EnumValueListConverter<T>).FullName + " (.cctor)");
            if (!typeof(T).IsEnum)
                System.Diagnostics.Trace.Fail("EnumValueListConverter applied to wrong type!");
        }

        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (Type.GetTypeCode(sourceType) == TypeCode.String);
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            String strValue = value as String;
            if (strValue != null)
            {
                IList<T> enumValues = new List<T>();
                // Splits on every comma, so "Left,Right" yields the segments "Left" and "Right";
                // an empty segment, as in "Left,,Right" or a trailing comma, reaches Enum.Parse
                // and throws.
                var enumValueStrings = strValue.Split(',');
                // GetLength(0) is the array length, so each segment is parsed exactly once.
                for (Int32 i = 0; i < enumValueStrings.GetLength(0); i++)
                {
                    // Case is ignored; duplicates are kept, so "Left,left" gives a two-element
                    // list.
                    enumValues.Add((T)Enum.Parse(typeof(T), enumValueStrings[i], true));
                }
                return enumValues;
            }
            // Input that is not a string raises a trace failure and yields null.
            System.Diagnostics.Trace.Fail("Invokation of EnumValueListConverter:ConvertFrom(..., object) with illegal object");
            return null;
        }
    }
}
