using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Newtonsoft.Json;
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
            // Range(typeof(decimal), "0", "9.5") puts the type first; its text bounds are written as
            // strings: {"min":"0","max":"9.5"}.
            var first = ctorArgs.Count - 2;
            return string.Format("{{\"min\":{0},\"max\":{1}{2}}}", JsonConvert.ToString(ctorArgs[first].Value), JsonConvert.ToString(ctorArgs[first + 1].Value), namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
