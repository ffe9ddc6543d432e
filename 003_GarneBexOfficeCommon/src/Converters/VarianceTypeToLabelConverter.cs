using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.OfficeCommon.Services;
using GarneBex.Translations.Resources;

namespace GarneBex.OfficeCommon.Converters
{
    /// <summary>
    /// The default label of a variance column for its calculation type.
    /// </summary>
    public class VarianceTypeToLabelConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as TbVarianceType?)
            {
                case TbVarianceType.Dollar:
                    return Currency.CURRENCY_LABEL;
                case TbVarianceType.Percentage:
                    return "% Change";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The labels Convert gives, so a label the user typed can be told from a default one.
        /// </summary>
        public IEnumerable<string> DefinedVarianceTypeLabels()
        {
            return EnumService.GetValues<TbVarianceType>().Select(t => (string)Convert(t, typeof(string), null, null)).ToList();
        }
    }
}
