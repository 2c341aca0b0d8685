/*
 * Emits {"email":true} for an EmailAddress attribute, ignoring the token and the constructor
 * arguments; an ErrorMessage adds a message inside the same object. It is exported under the
 * attribute's type name.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Dravofen.ScriptAnnotations
{
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "EmailAddressAttribute")]
    internal class EmailAddressStrategy : IValidatorStrategy
    {
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            return string.Format("{{\"email\":true{0}}}", namedArgs.ErrorMessageOrEmptyString());
        }
    }
}
