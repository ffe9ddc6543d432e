/*
 * Turns an enum value into display text by reading the field's DescriptionAttribute and using its
 * text as a key into a shared resource table; anything that isn't an enum, or fails lookup, yields
 * an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GarneBex.BusinessObjects.UserInterface {
    public static class EnumToTextTranslator {

        /// <summary>
        /// The inner call always returns a string, so ToString here cannot meet null.
        /// </summary>
        public static string Convert(object value) {
            var translation = Convert(value, typeof(string), null, null);
            return translation.ToString();
        }

        public static object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (!(value is Enum)) {
                return string.Empty;
            }

            string translation = null;
            try {
                // A field without DescriptionAttribute leaves attributeValue null, so the next
                // line throws and the catch turns that into an empty result.
                var attributeValue = (DescriptionAttribute)Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(DescriptionAttribute));
                translation = GarneBex.SharedResources.Enums.Enumerations.ResourceManager.GetString(attributeValue.Description);
            } catch (Exception) {
            }

            // A key absent from the resource table makes GetString return null, which also becomes
            // an empty string here.
            return translation ?? string.Empty;
        }
    }
}
