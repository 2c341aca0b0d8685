/*
 * Turns each property that carries recognized validation attributes into an object holding its
 * value and a list of rule fragments. WriteJson serializes the value to a token tree with a
 * private serializer that shares the caller's contract resolver. ExtendProperties then walks the
 * tree, matches JSON properties to public instance properties and recurses into nested objects.
 * BuildJToken joins the fragments that the factory's strategies return for each attribute. Reading
 * is switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Dravofen.ScriptAnnotations
{
    public class AnnotatedJsonConverter : JsonConverter
    {
        private readonly ValidatorStrategyFactory _factory = new ValidatorStrategyFactory();
        private readonly Type[] _types;
        /// <summary>
        /// Built on the first WriteJson and reused afterwards; it is given only the contract
        /// resolver, not the outer serializer's converters, so this converter is not added to the
        /// inner serialization.
        /// </summary>
        private JsonSerializer _jsonSerializer;

        public AnnotatedJsonConverter(params Type[] types)
        {
            _types = types;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                return;

            // A different resolver passed on a later call is ignored; the first one stays.
            if (_jsonSerializer == null) // Avoid multiple instantiation
            {
                _jsonSerializer = new JsonSerializer
                {
                    ContractResolver = serializer.ContractResolver
                };
            }

            var jsonWriter = new JTokenWriter();
            _jsonSerializer.Serialize(jsonWriter, value);
            var jToken = jsonWriter.Token;
            var valueType = value.GetType();
            ExtendProperties(value, jToken, valueType);

            jToken.WriteTo(writer);
        }

        private void ExtendProperties(object value, JToken token, Type valueType)
        {
            if (value == null || token == null)
                return;

            // The contract is null when the type does not resolve to an object contract, for
            // example a string or a list; JSON names are then used as they are.
            var contract = _jsonSerializer.ContractResolver.ResolveContract(valueType) as JsonObjectContract;
            foreach (var jProperty in token.Children().Where(c => c.Type == JTokenType.Property).Cast<JProperty>())
            {
                // Names are matched case-insensitively, so a camel-case contract resolver still
                // finds the property.
                // A renamed property is found through the contract resolver; public fields have no
                // property to read rules from and stay plain.
                var name = contract?.Properties.GetClosestMatchProperty(jProperty.Name)?.UnderlyingName ?? jProperty.Name;
                var propertyInfo = valueType.GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                if (propertyInfo == null)
                    continue;

                // Nested objects are descended into through the property found above, so the
                // same case-insensitive match holds for them, before their value is wrapped.
                ExtendProperties(propertyInfo.GetValue(value), jProperty.Value, propertyInfo.PropertyType);
                // Runs after the recursion, so a nested object's own properties are already
                // wrapped when its value is serialized into the outer wrapper; properties without
                // rules keep their value.
                jProperty.Value = BuildJToken(jProperty, propertyInfo.CustomAttributes);
            }
        }

        private JToken BuildJToken(JProperty jProperty, IEnumerable<CustomAttributeData> attributes)
        {
            var sb = new StringBuilder();
            // Every attribute on the property is looked up by its type name, so one with no
            // strategy, such as JsonProperty, yields an empty string and is filtered out.
            foreach (var extender in attributes.Select(attr => _factory.GetValidatorStrategy(attr.AttributeType.Name).WriteExtender(jProperty.Value, attr.ConstructorArguments, attr.NamedArguments)).Where(extender => extender != string.Empty))
            {
                sb.Append(extender + ",");
            }

            // The value keeps its JSON type; Required and MaxLength(10) on "Bob" give
            // {"jValue":"Bob","jExtend":[{"required":true},{"maxLength":10}]}.
            if (sb.Length > 0)
                return new JRaw(string.Format("{{\"jValue\":{0},\"jExtend\":[{1}]}}", JsonConvert.SerializeObject(jProperty.Value, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml }), sb.ToString().Remove(sb.Length - 1, 1)));

            return jProperty.Value;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            // A null or empty list accepts every type; otherwise the type must equal a listed type
            // exactly, so a derived type does not match.
            return _types == null || _types.Length == 0 || _types.Contains(objectType);
        }
    }
}
