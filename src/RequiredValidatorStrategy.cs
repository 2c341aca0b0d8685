/*
 * Emits {"required":true} for a Required attribute; of its named arguments only ErrorMessage is
 * used, giving for example {"required":true,"message":"Name is needed"}. It is exported under the
 * attribute's type name.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "RequiredAttribute")]
    internal class RequiredValidatorStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            return string.Format("{{\"required\":true{0}}}", namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
