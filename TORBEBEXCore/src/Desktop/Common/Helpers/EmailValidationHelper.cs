using System;
using System.Net.Mail;

namespace TORBEBEX.Desktop.Common.Helpers
{
    public static class EmailValidationHelper
    {
        /// <summary>
        /// True when the e-mail address is empty (it is optional) or well formed; otherwise false,
        /// with the reason in errorText.
        /// </summary>
        public static bool IsValidEmail(out string errorText, string email)
        {
            errorText = null;
            if (string.IsNullOrWhiteSpace(email)) return true;
            try
            {
                var address = new MailAddress(email.Trim());
                if (address.Address == email.Trim() && address.Host.Contains(".")) return true;
            }
            catch (FormatException)
            {
            }
            errorText = "Please enter a valid e-mail address.";
            return false;
        }
    }
}
