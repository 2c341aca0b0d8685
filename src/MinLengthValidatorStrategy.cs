/*
 * Writes {"minLength":n} for a MinLength attribute, where n is the first constructor argument
 * formatted as text. For example, MinLength(3) gives {"minLength":3}, and any error message
 * follows inside the same object.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "MinLengthAttribute")]
    internal class MinLengthValidatorStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            return string.Format("{{\"minLength\":{0}{1}}}", ctorArgs[0].Value, namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
