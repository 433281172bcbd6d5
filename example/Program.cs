/*
 * Writes a small settings XML file next to the program, prints it, reads one value back by element
 * and field name, then checks the file against a schema in the same folder and prints any
 * findings.
 */
using System;
using System.IO;
using NorraRa.XML;

namespace Example
{
    class Program
    {
        static void Main()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string xml = Path.Combine(dir, "Settings.xml");

            // The tag, value and mode lists split on the pipe and pair up by position; the empty
            // second path leaves Port under Address, and mode A puts id on Address as an
            // attribute.
            xmlNorraRa.FillXMLForm("|", "Settings", "", xml,
                "Address||Address", "MachineAdd|Port|id", "server1|8080|1", "V|V|A", false);
            Console.WriteLine("FillXMLForm wrote " + xml + ":");
            Console.WriteLine(File.ReadAllText(xml));

            Console.WriteLine("XMLtoString(Address, Port): " + xmlNorraRa.XMLtoString("Address", xml, "Port"));

            string findings = xmlNorraRa.XMLXSDValidate(Path.Combine(dir, "Settings.xsd"), xml);
            Console.WriteLine("XMLXSDValidate: " + (findings == "" ? "\"\" (valid)" : Environment.NewLine + findings));
        }
    }
}
