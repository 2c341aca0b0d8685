/*
 * Writes the rule for a Compare attribute: its first constructor argument is placed between quotes
 * as written, so Compare("Password") gives {"equal":"Password"}, followed by any error message. It
 * is exported under the attribute's type name for the factory's lookup.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Dravofen.ScriptAnnotations;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "CompareAttribute")]
    internal class CompareValidatorStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            return string.Format("{{\"equal\":\"{0}\"{1}}}", ctorArgs[0].Value, namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
