#region

using System;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace TORBEBEX.OptionsModule.Views
{
    /// <summary>
    /// Turns true into false and false into true, for bindings such as enabling a control while a
    /// flag is off.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: Convert - Started");
            // The converter refuses any target that is not bool, so it can only be bound to
            // boolean properties.
            if (targetType != typeof (bool))
                throw new InvalidOperationException("The target must be a boolean");
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: Convert - Finished");
            return !(bool) value;
        }

        /// <summary>
        /// Converting back always throws, so this converter works only in one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: ConvertBack - Started");
            Exception ex = new NotSupportedException();
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Warn(ex);
            throw ex;
        }

        #endregion
    }
}
