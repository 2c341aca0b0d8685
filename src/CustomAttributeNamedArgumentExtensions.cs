using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Dravofen.ScriptAnnotations
{
    internal static class CustomAttributeNamedArgumentExtensions
    {
        public static string ErrorMessageOrEmptyString(this IList<CustomAttributeNamedArgument> argList)
        {
            // Adds nothing without an ErrorMessage argument; otherwise appends ,"message":"text"
            // with the text written as a JSON string.
            return argList.All(a => a.MemberName != "ErrorMessage") ? string.Empty : string.Format(",\"message\":{0}", JsonConvert.ToString((string)argList.Single(a => a.MemberName == "ErrorMessage").TypedValue.Value, '"', StringEscapeHandling.EscapeHtml));
        }
    }
}
