using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "RegularExpressionAttribute")]
    internal class RegularExpressionValidatorStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            // The pattern is placed between quotes as given; RegularExpression("^a+$") gives
            // {"pattern":"^a+$"}, plus any message.
            return string.Format("{{\"pattern\":\"{0}\"{1}}}", ctorArgs[0].Value, namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
