/*
 * Tests the static xmlNorraRa calls against files in a temporary folder. xUnit builds a new class
 * instance per test, so the constructor creates the folder and Dispose deletes it with its
 * contents. Calls that show dialogs run through CloseDialogs, whose returned titles the tests
 * assert on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

// The dialogs run on the test's own thread; one test at a time keeps them apart.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorraRa.XML.Tests
{
    public class xmlNorraRaTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp path gives each instance its own folder, so tests never
        /// read each other's files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public xmlNorraRaTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        // Runs the call while a timer closes every dialog it opens; returns the dialogs' titles.
        static List<string> CloseDialogs(Action call)
        {
            var titles = new List<string>();
            // A Windows Forms timer ticks on this thread only while messages are pumped, such as
            // inside a modal dialog's loop, so it can close dialogs that the blocking call opens.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The forms are copied to an array first, because closing one removes it from
                // OpenForms while the loop walks it.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    titles.Add(form.Text);
                    form.Close();
                }
            };
            timer.Start();
            try { call(); }
            finally { timer.Dispose(); }
            return titles;
        }

        [Fact]
        public void FillXMLForm_WritesEveryModeAndTagForm()
        {
            string file = Path.Combine(dir, "set.xml");
            xmlNorraRa.FillXMLForm("|", "Settings", "", file,
                @"Address||Address\Files|Address||||..||",
                "MachineAdd|Port|MasterBlock|id||Users|User|Count||Version",
                "host1|80| blk |7|||ana|1||2",
                "V|V|I|A|R|R|V|V|R|V", false);

            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("<Settings><Address id=\"7\"><MachineAdd>host1</MachineAdd><Port>80</Port>"
                + "<Files><MasterBlock>blk</MasterBlock></Files></Address>"
                + "<Users><User>ana</User><Count>1</Count></Users><Version>2</Version></Settings>",
                doc.DocumentElement.OuterXml);
        }

        [Fact]
        public void FillXMLForm_SplitsAPrefixedMainTagIntoTheNamespace()
        {
            string file = Path.Combine(dir, "ns.xml");
            // The expected XML splits "p:Settings" into prefix p bound to urn:test. App and Name
            // stay unqualified.
            xmlNorraRa.FillXMLForm("|", "p:Settings", "urn:test", file, "App", "Name", "x", "V", false);

            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("<p:Settings xmlns:p=\"urn:test\"><App><Name>x</Name></App></p:Settings>",
                doc.DocumentElement.OuterXml);
        }

        [Fact]
        public void FillXMLForm_ListsOfOtherLengths_ShowExtractParamsAndWriteNoFile()
        {
            string file = Path.Combine(dir, "short.xml");
            var titles = CloseDialogs(() =>
                xmlNorraRa.FillXMLForm("|", "Settings", "", file, "A|B", "n1", "v1|v2", "V|V", false));

            Assert.Equal(new[] { "extractParams" }, titles);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void XMLtoString_ReadsAFieldUnderTheApp()
        {
            string file = Write("read.xml", "<Settings><App><Port>80</Port></App></Settings>");

            Assert.Equal("80", xmlNorraRa.XMLtoString("App", file, "Port"));
            // A field missing under the app element yields an empty string rather than an error.
            Assert.Equal("", xmlNorraRa.XMLtoString("App", file, "Host"));
        }

        [Fact]
        public void XMLtoString_UnreadableFile_ShowsItsDialogAndReturnsEmpty()
        {
            string result = null;
            var titles = CloseDialogs(() =>
                result = xmlNorraRa.XMLtoString("App", Path.Combine(dir, "none.xml"), "Port"));

            Assert.Equal(new[] { "XMLtoString" }, titles);
            Assert.Equal("", result);
        }

        [Fact]
        public void XMLXSDValidate_ReturnsEmptyWhenValidAndOneLinePerFinding()
        {
            string xsd = Write("s.xsd", "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">"
                + "<xs:element name=\"R\"><xs:complexType><xs:sequence>"
                + "<xs:element name=\"N\" type=\"xs:int\" maxOccurs=\"2\"/>"
                + "</xs:sequence></xs:complexType></xs:element></xs:schema>");

            Assert.Equal("", xmlNorraRa.XMLXSDValidate(xsd, Write("ok.xml", "<R><N>1</N></R>")));

            string[] lines = xmlNorraRa.XMLXSDValidate(xsd, Write("bad.xml", "<R>\n  <N>x</N>\n  <N>y</N>\n</R>"))
                .Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Error [Line: 2, Column: 9]: ", lines[0]);
            Assert.StartsWith("Error [Line: 3, Column: 9]: ", lines[1]);
        }
    }
}
