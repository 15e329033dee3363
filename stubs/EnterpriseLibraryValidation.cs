// Stand-in for Enterprise Library Validation's Microsoft.Practices.EnterpriseLibrary.Validation.Validators:
// RegexValidatorAttribute, which marks a property with the pattern its value must match.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Validation.Validators
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
    public sealed class RegexValidatorAttribute : Attribute
    {
        public RegexValidatorAttribute(string pattern)
        {
            Pattern = pattern;
        }

        public string Pattern { get; }

        public string ErrorMessage { get; set; }
    }
}
