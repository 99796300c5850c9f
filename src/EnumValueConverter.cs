/*
 * Converts a string into a value of enum T, matching member names without regard to case. The
 * static constructor sets a trace mark and raises a trace failure when T is not an enum, because
 * the struct constraint alone admits any value type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using EvdaZa.Diagnostics;

namespace EvdaZa
{
    /// <summary>
    /// Represents single enum data converter.
    /// </summary>
    /// <typeparam name="T">Enum type.</typeparam>
    [ExcludeFromCodeCoverage]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes", Justification = "T must include enum type")]
    public class EnumValueConverter<T> : TypeConverter
        where T : struct
    {
        static EnumValueConverter()
        {
            Trace.SetMark(typeof(EnumValueConverter<T>).FullName + " (.cctor)");
            if (!typeof(T).IsEnum)
                System.Diagnostics.Trace.Fail("EnumValueConverter applied to wrong type!");
        }

        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only string sources are reported as convertible.
            return (Type.GetTypeCode(sourceType) == TypeCode.String);
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            String strValue = value as String;
            if (strValue != null)
            {
                // Parsing ignores case, so "left" and "Left" give the same member; a name that
                // matches no member throws.
                return (T)Enum.Parse(typeof(T), strValue, true);
            }
            // Input that is not a string raises a trace failure and yields null.
            System.Diagnostics.Trace.Fail("Invokation of EnumValueConverter:ConvertFrom(..., object) with illegal object");
            return null;
        }
    }
}
