/*
 * Loads the built program from disk, reads its embedded instruction deck as RTF and checks that
 * the deck's paragraphs form a run of well-formed cards. Paragraphs flattens the RTF into trimmed
 * paragraph texts. The test then walks them one card at a time: six fixed fields, any further
 * paragraphs, then a separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace Throughline.Tests
{
    public class InstructionDeckTests
    {
        // The separator that MainWindow.save writes and MainWindow.open compares.
        private const string Separator = "_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_";

        [Fact]
        public void EmbeddedInstructionDeckHasTheLayoutThatOpenReads()
        {
            // The test runs from tests/bin/<configuration>/net10.0, the program builds to
            // src/bin/<configuration>/net48.
            DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory);
            string configuration = output.Parent.Name;
            // Four parents up from the net10.0 output folder is the repository root:
            // configuration, bin, tests, root.
            string exe = Path.Combine(output.Parent.Parent.Parent.Parent.FullName, "src", "bin", configuration, "net48", "Throughline.exe");
            Stream stream = Assembly.LoadFile(exe).GetManifestResourceStream("Throughline.Instructions.deck");
            Assert.NotNull(stream);
            string rtf;
            using (StreamReader reader = new StreamReader(stream))
            {
                rtf = reader.ReadToEnd();
            }

            List<string> paragraphs = Paragraphs(rtf);
            HashSet<int> orders = new HashSet<int>();
            int cards = 0;
            int k = 0;
            while (k < paragraphs.Count)
            {
                // Requires the six fields plus at least one more paragraph, so a card cannot end
                // right after its fields.
                Assert.True(k + 6 < paragraphs.Count, "card " + cards + " is cut short");
                Assert.NotEqual("", paragraphs[k]);
                Assert.Matches("^#[0-9A-Fa-f]{8}$", paragraphs[k + 1]);
                // double.Parse throws on text that is not a number, which fails the test without
                // an Assert.
                double.Parse(paragraphs[k + 2], CultureInfo.InvariantCulture);
                double.Parse(paragraphs[k + 3], CultureInfo.InvariantCulture);
                // HashSet.Add returns false for an order number seen in an earlier card.
                Assert.True(orders.Add(int.Parse(paragraphs[k + 4], CultureInfo.InvariantCulture)), "order repeated");
                Assert.NotEqual(Separator, paragraphs[k + 5]);
                k += 6;
                // Skips any paragraphs after the fields, up to this card's separator.
                while (k < paragraphs.Count && paragraphs[k] != Separator)
                {
                    k++;
                }
                Assert.True(k < paragraphs.Count, "card " + cards + " has no separator");
                k++;
                cards++;
            }
            Assert.True(cards >= 2);
        }

        // Splits RTF into the text of its paragraphs: the font table and control words are
        // dropped, and \par ends a paragraph.
        private static List<string> Paragraphs(string rtf)
        {
            // Drops the font table group, then every brace and line break.
            string body = Regex.Replace(rtf, @"\{\\fonttbl(\{[^}]*\})*\}|[\r\n{}]", "");
            List<string> paragraphs = new List<string>();
            // The lookahead keeps words such as \pard from splitting a paragraph.
            foreach (string part in Regex.Split(body, @"\\par(?![a-z])"))
            {
                // Strips control words with any signed number and one delimiter space, so "\fs20
                // Hello" becomes "Hello".
                paragraphs.Add(Regex.Replace(part, @"\\[a-z]+-?[0-9]* ?", "").Trim());
            }
            return paragraphs;
        }
    }
}
