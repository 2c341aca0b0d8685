/*
 * Finds IValidatorStrategy exports through MEF and hands out the one whose metadata names a given
 * attribute type. The constructor composes the parts found in the assemblies of this assembly's
 * directory, filling the lazy list that GetValidatorStrategy then searches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Dravofen.ScriptAnnotations
{
    internal class ValidatorStrategyFactory
    {
        /// <summary>
        /// Being lazy, each strategy's metadata can be read without creating it; a strategy is only
        /// built when its Value is first read.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IValidatorStrategy, IValidatorStrategyData>> validatorStrategies;

        public ValidatorStrategyFactory()
        {
            var catalog = new AggregateCatalog();
            // Only assemblies in this one directory are scanned; strategies placed elsewhere are
            // not found.
            catalog.Catalogs.Add(new DirectoryCatalog(AssemblyDirectory));

            CompositionContainer container = new CompositionContainer(catalog);
            container.ComposeParts(this);
        }

        public IValidatorStrategy GetValidatorStrategy(string validatorName)
        {
            // SingleOrDefault throws if two exports claim the same name; when none matches, a new
            // Unknown strategy is built on each call.
            var strategy = validatorStrategies.SingleOrDefault(s => s.Metadata.ValidationAttribute == validatorName) ?? new Lazy<IValidatorStrategy, IValidatorStrategyData>(() => new UnknownValidatorStrategy(), null);
            return strategy.Value;
        }

        /// <summary>
        /// http://stackoverflow.com/questions/52797/how-do-i-get-the-path-of-the-assembly-the-code-is-in
        /// </summary>
        private static string AssemblyDirectory
        {
            get
            {
                // Location is already a plain file path, so characters such as '#' or spaces
                // need no unescaping.
                string path = Assembly.GetExecutingAssembly().Location;
                return Path.GetDirectoryName(path);
            }
        }
    }
}
