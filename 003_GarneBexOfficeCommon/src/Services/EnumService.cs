using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneBex.OfficeCommon.Services
{
    public static class EnumService
    {
        /// <summary>
        /// Every member of the enum T, in value order.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
