/*
 * Opens the WPF resource bundle built into the UMFReader assembly and checks that it holds
 * warn.baml and a PNG. The entry names are unescaped before they are compared.
 */
using System;
using System.Collections;
using System.Linq;
using System.Resources;
using Xunit;

namespace dortaRio
{
    public class warnTests
    {
        [Fact]
        public void DialogResourcesAreBuiltIn()
        {
            var assembly = typeof(UMFReader).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("dortaRio.g.resources")))
            {
                // the keys are escaped as in the pack URI
                var names = reader.Cast<DictionaryEntry>().Select(e => Uri.UnescapeDataString((string)e.Key)).ToList();
                Assert.Contains("warn.baml", names);
                Assert.Contains("断开状态.png", names);
            }
        }
    }
}
