using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "RangeAttribute")]
    internal class RangeValidatorStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            // Both bounds are written as formatted values; Range(1, 10) gives {"min":1,"max":10},
            // followed by any message.
            return string.Format("{{\"min\":{0},\"max\":{1}{2}}}", ctorArgs[0].Value, ctorArgs[1].Value, namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
