/*
 * Fallback for attributes with no exported strategy. It is not exported itself, and its empty
 * string is dropped by the converter, so it adds no rule.
 */
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    internal class UnknownValidatorStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            return string.Empty;
        }
    }
}
