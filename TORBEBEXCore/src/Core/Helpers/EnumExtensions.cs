using System;
using System.ComponentModel;
using System.Linq;

namespace TORBEBEX.Core.Helpers
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the value's [Description] attribute, or the value's name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .OfType<DescriptionAttribute>()
                .FirstOrDefault();
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
