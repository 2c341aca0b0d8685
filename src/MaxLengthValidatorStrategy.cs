using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "MaxLengthAttribute")]
    internal class MaxLengthValidatorStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            // ctorArgs[0] is the maximum length; MaxLength(50) gives {"maxLength":50}, followed by
            // any error message.
            // A bare MaxLength sets no length of its own and adds no rule.
            if (ctorArgs.Count == 0)
                return string.Empty;
            return string.Format("{{\"maxLength\":{0}{1}}}", ctorArgs[0].Value, namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
