/*
 * Turns one attribute's arguments into a JSON object fragment, or into an empty string for no
 * rule.
 */
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    public interface IValidatorStrategy
    {
        string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs);
    }
}
