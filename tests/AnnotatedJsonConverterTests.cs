/*
 * Pins down the JSON that AnnotatedJsonConverter writes. A property with a known validation
 * attribute becomes an object that holds its value under jValue and one rule object per attribute
 * under jExtend, while plain or unknown members stay bare values. Each small model class exercises
 * one case: nested objects, a required nested object, the built-in rules, error messages, renamed
 * properties and a caller-supplied strategy. Every test goes through the Write helpers, which also
 * reparse the output, and compares exact strings, so property order and number formatting matter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Xunit;

namespace Dravofen.ScriptAnnotations.Tests
{
    public class Person
    {
        [Required, MaxLength(10)]
        public string Name { get; set; }

        public Address Home { get; set; }
    }

    public class Address
    {
        [Required]
        public string City { get; set; }

        [RegularExpression(@"^\d{5}$")]
        public string Zip { get; set; }
    }

    public class Bay
    {
        [Required]
        public string Row { get; set; }
    }

    public class Sack
    {
        [Required]
        public Bay Bay { get; set; }
    }

    public class Account
    {
        [MinLength(3)]
        public string Login { get; set; }

        [Range(1, 120)]
        public int Age { get; set; }

        [EmailAddress]
        public string Email { get; set; }

        [Compare("Email")]
        public string EmailAgain { get; set; }

        [Range(0.5, 9.5)]
        public double Score { get; set; }

        [Range(typeof(decimal), "0", "99.9")]
        public decimal Price { get; set; }
    }

    public class Note
    {
        [Required(ErrorMessage = "Don't leave it empty")]
        public string Text { get; set; }

        [Display(Name = "Shown")]
        public string Title { get; set; }

        public string Plain { get; set; }

        /// <summary>
        /// A public field rather than a property, which the tests expect to be written as a bare
        /// string.
        /// </summary>
        public string Field;

        /// <summary>
        /// MaxLength with no length given; the tests expect Body to stay a bare string, so it
        /// yields no rule.
        /// </summary>
        [MaxLength]
        public string Body { get; set; }

        /// <summary>
        /// The camel-case test looks for this rule under heading, the JsonProperty name, not under
        /// Caption.
        /// </summary>
        [JsonProperty("heading"), Required]
        public string Caption { get; set; }

        [Slug]
        public string Key { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SlugAttribute : Attribute
    {
    }

    // A caller's own rule, found by the factory because this assembly sits in the library's folder.
    [Export(typeof(IValidatorStrategy))]
    [ExportMetadata("ValidationAttribute", "SlugAttribute")]
    public class SlugValidatorStrategy : IValidatorStrategy
    {
        /// <summary>
        /// Ignores the token and the attribute's arguments and returns a fixed rule as JSON text,
        /// which the last test expects verbatim as Key's first jExtend entry.
        /// </summary>
        public string WriteExtender(JToken jToken, IList<CustomAttributeTypedArgument> ctorArgs, IList<CustomAttributeNamedArgument> namedArgs)
        {
            return "{\"slug\":true}";
        }
    }

    public class AnnotatedJsonConverterTests
    {
        /// <summary>
        /// Required gives required true and MaxLength(10) gives maxLength 10, in the order the
        /// attributes are declared.
        /// </summary>
        private const string Bob = "{\"jValue\":\"Bob\",\"jExtend\":[{\"required\":true},{\"maxLength\":10}]}";
        private const string Oslo = "{\"jValue\":\"Oslo\",\"jExtend\":[{\"required\":true}]}";
        /// <summary>
        /// The backslash is escaped twice, so the JSON holds \\d and a reader gets the regex back
        /// with a single backslash.
        /// </summary>
        private const string Zip = "{\"jValue\":\"12345\",\"jExtend\":[{\"pattern\":\"^\\\\d{5}$\"}]}";

        private static string Write(object value, JsonSerializerSettings settings)
        {
            var json = JsonConvert.SerializeObject(value, settings);
            JToken.Parse(json); // a page must be able to parse every output
            return json;
        }

        /// <summary>
        /// With no types, the converter gets an empty list, which the tests expect to annotate
        /// every type.
        /// </summary>
        private static string Write(object value, params Type[] types)
        {
            return Write(value, new JsonSerializerSettings { Converters = { new AnnotatedJsonConverter(types) } });
        }

        private static Person Bobs(Address home)
        {
            return new Person { Name = "Bob", Home = home };
        }

        [Fact]
        public void EachAttributeBecomesOneRule()
        {
            var account = new Account { Login = "bob", Age = 30, Email = "b@x.no", EmailAgain = "b@x.no", Score = 2.5, Price = 9.9m };
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("nb-NO"); // a decimal comma must not reach the JSON

            try
            {
                // Int and double Range bounds come out as numbers, while the typeof(decimal) form
                // keeps its bounds as the strings given to the attribute; Compare becomes equal
                // with the other property's name.
                Assert.Equal("{\"Login\":{\"jValue\":\"bob\",\"jExtend\":[{\"minLength\":3}]}," +
                    "\"Age\":{\"jValue\":30,\"jExtend\":[{\"min\":1,\"max\":120}]}," +
                    "\"Email\":{\"jValue\":\"b@x.no\",\"jExtend\":[{\"email\":true}]}," +
                    "\"EmailAgain\":{\"jValue\":\"b@x.no\",\"jExtend\":[{\"equal\":\"Email\"}]}," +
                    "\"Score\":{\"jValue\":2.5,\"jExtend\":[{\"min\":0.5,\"max\":9.5}]}," +
                    "\"Price\":{\"jValue\":9.9,\"jExtend\":[{\"min\":\"0\",\"max\":\"99.9\"}]}}", Write(account));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("{\"Name\":" + Bob + ",\"Home\":{\"City\":" + Oslo + ",\"Zip\":" + Zip + "}}",
                Write(Bobs(new Address { City = "Oslo", Zip = "12345" })));
            // A required nested object gets its own wrapper, and its own properties are wrapped
            // inside that jValue.
            Assert.Equal("{\"Bay\":{\"jValue\":{\"Row\":{\"jValue\":\"r1\",\"jExtend\":[{\"required\":true}]}},\"jExtend\":[{\"required\":true}]}}",
                Write(new Sack { Bay = new Bay { Row = "r1" } }));
        }

        [Fact]
        public void ErrorMessageIsAddedToItsRule()
        {
            var json = JToken.Parse(Write(new Note { Text = "hi" }));

            // The message is added to the same rule object as required, not as a separate entry.
            Assert.Equal("Don't leave it empty", (string)json["Text"]["jExtend"][0]["message"]);
            Assert.True((bool)json["Text"]["jExtend"][0]["required"]);
        }

        [Fact]
        public void PlainAndUnknownAttributesStayPlain()
        {
            var json = JToken.Parse(Write(new Note { Title = "t", Plain = "p", Field = "f", Body = "b" }));

            // Display carries no rule, so Title is expected to stay bare like the unannotated
            // members.
            Assert.Equal(JTokenType.String, json["Title"].Type);
            Assert.Equal(JTokenType.String, json["Plain"].Type);
            Assert.Equal(JTokenType.String, json["Field"].Type);
            Assert.Equal(JTokenType.String, json["Body"].Type);
        }

        [Fact]
        public void NullNestedObjectIsWrittenAsNull()
        {
            // A null nested object stays a plain null, not a wrapper around null.
            Assert.Equal("{\"Name\":" + Bob + ",\"Home\":null}", Write(Bobs(null)));
        }

        [Fact]
        public void TypeListLimitsWhatIsAnnotated()
        {
            var people = new List<Person> { Bobs(null), Bobs(null) };

            // The list itself is not in the type list, yet each Person inside it is still
            // annotated.
            Assert.Equal("[{\"Name\":" + Bob + ",\"Home\":null},{\"Name\":" + Bob + ",\"Home\":null}]", Write(people, typeof(Person)));
            // Address is outside the type list, so as the root it is written plainly, and its null
            // Zip is kept.
            Assert.Equal("{\"City\":\"Oslo\",\"Zip\":null}", Write(new Address { City = "Oslo" }, typeof(Person)));
            Assert.Equal("Bob", JsonConvert.DeserializeObject<Person>("{\"Name\":\"Bob\"}", new AnnotatedJsonConverter()).Name);

            // One converter instance is reused, to check that serializing a Person first leaves a
            // later bare number unchanged.
            var converter = new AnnotatedJsonConverter();
            JsonConvert.SerializeObject(Bobs(null), converter);
            Assert.Equal("5", JsonConvert.SerializeObject(5, converter));
        }

        [Fact]
        public void CamelCaseNamesGetRulesAtEveryLevel()
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                Converters = { new AnnotatedJsonConverter() }
            };

            // Names are camel-cased at both levels, while the jValue and jExtend keys and the
            // rules stay the same.
            Assert.Equal("{\"name\":" + Bob + ",\"home\":{\"city\":" + Oslo + ",\"zip\":" + Zip + "}}",
                Write(Bobs(new Address { City = "Oslo", Zip = "12345" }), settings));
            Assert.Equal(Oslo, JToken.Parse(Write(new Note { Caption = "Oslo" }, settings))["heading"].ToString(Formatting.None));
        }

        [Fact]
        public void CallersOwnStrategyAddsItsRule()
        {
            var json = JToken.Parse(Write(new Note { Key = "a-b" }));

            Assert.Equal("{\"slug\":true}", json["Key"]["jExtend"][0].ToString(Formatting.None));
        }
    }
}
