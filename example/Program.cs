/*
 * Builds one sample customer with a nested home address and prints it as indented JSON through
 * AnnotatedJsonConverter, so the validation attributes on the model classes can be seen next to
 * the values they constrain.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Dravofen.ScriptAnnotations;
using Newtonsoft.Json;

namespace Dravofen.ScriptAnnotations.Example
{
    public class Address
    {
        [Required]
        public string City { get; set; }

        [RegularExpression(@"^\d{4}$", ErrorMessage = "Four digits")]
        public string Zip { get; set; }
    }

    public class Customer
    {
        [Required, MaxLength(20)]
        public string Name { get; set; }

        [Range(18, 120)]
        public int Age { get; set; }

        [EmailAddress]
        public string Email { get; set; }

        public Address Home { get; set; }
    }

    public static class Program
    {
        public static void Main()
        {
            var customer = new Customer
            {
                Name = "Kari",
                Age = 42,
                Email = "kari@example.com",
                Home = new Address { City = "Oslo", Zip = "0150" }
            };
            // The converter is given Customer as its type list, and the tests show that such a
            // list decides which types get their properties wrapped with rules.
            Console.WriteLine(JsonConvert.SerializeObject(customer, Formatting.Indented, new AnnotatedJsonConverter(typeof(Customer))));
        }
    }
}
