using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "RegularExpressionAttribute")]
    internal class RegularExpressionValidatorStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            // The pattern is written as a JSON string; RegularExpression(@"^\d+$") gives
            // {"pattern":"^\\d+$"}, plus any message.
            return string.Format("{{\"pattern\":{0}{1}}}", JsonConvert.ToString((string)ctorArgs[0].Value, '"', StringEscapeHandling.EscapeHtml), namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
