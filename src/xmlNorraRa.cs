using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Diagnostics;

namespace NorraRa.XML
{
    //Class to extract parameters from "Separated Words"
   
    class ParamItem
    {
        public string Tag { get; set; } = ""; //Node Name
        public string Name { get; set; } = ""; //Header
        public string Value { get; set; } = ""; //Value
        public string Mode { get; set; } = ""; //Reference | Inner | Attributte  | Value

        
    }
    //Class to create XML Files 
    public static class xmlNorraRa
    {
        private static List<ParamItem> extractParams(string separator,
                                             string xTags, string xNames, string xValues, string xModes)
        {
            //Seper by separator
            string[] tags = xTags.Split(separator.ToCharArray());
            string[] names = xNames.Split(separator.ToCharArray());
            string[] values = xValues.Split(separator.ToCharArray());
            string[] modes = xModes.Split(separator.ToCharArray());

            // The list starts with one blank item so that index i-1 always exists when FillXMLForm
            // walks from index 1; every real entry sits one place later than its position in the
            // input lists.
            List<ParamItem> listItem = new List<ParamItem> { new ParamItem { } };
            for (int i = 0; i < tags.Length; i++)
            {
                try
                {
                    // If names, values or modes has fewer parts than tags, indexing throws, the
                    // error is shown and the whole list is dropped by returning null. Extra parts
                    // in those lists are ignored.
                    listItem.Add(new ParamItem { Tag = tags[i], Name = names[i], Value = values[i].Trim(), Mode = modes[i] });
                }
                catch(Exception err)
                {
                    MessageBox.Show(string.Format("{0} {1} {2} {3}", err.Message, err.Source, err.StackTrace, err.TargetSite), "extractParams", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;

                }
            }
            return listItem;
        }
        private static XmlNode getNode(XmlNode node, string tag, string defaultTag)
        {
            // An empty tag falls back to the previous item's tag, and if that is empty too the
            // starting node itself is used.
            if (tag == "") //As the previuos one
                tag = defaultTag;
            if (tag == "")  //As the root
                return node;


            // A trailing backslash is added so the split always ends in an empty part, which the
            // loop below skips; "Address\Files" becomes "Address", "Files", "".
            tag += tag.EndsWith(@"\") ? "" : @"\";

            string[] path = tag.Split(@"\".ToCharArray());


            for (int j = 0; j < path.Length - 1; j++)
            {
                // Only the first child with this name is followed; a missing step is created, so
                // the path always resolves to an element under the starting node.
                if (node[path[j]] != null)  //Is the node
                {
                    node = node[path[j]]; //Update Reference
                }
                else // Node does not exists.
                {
                    // Create the node and return it as the new node...
                    node = node.AppendChild(node.OwnerDocument.CreateElement(path[j]));
                }
            }
            return node;

        }

        //Create An Simple XML File
        //
        //           separator ==> String used as parameter seperator
        //                         
        //             xMainTag ==> Main Root  ( "Settings" )
        //             
        //          xNameSpace ==> Variable with name space      
        //                         
        //            filename ==> Name of XML FILE ( "C:\\Temp\\SET-Syscolx.xml" )

        // Definition for fields
        //           tags ==> (1) List of tags used inside the main root ( "Address" + separator +"Files" )
        //
        //          names ==> (2) List of filed or header name ( "MachineAdd" + separator +"MasterBlock" )
        //
        //         values ==> (3) List of Values 
        //
        //          modes ==> (4) List of Insertion Mode
        //                    "R" ==> (Root) New Node reference (List Update)
        //                    "I" ==> (Inner) The field (The first one after the root is automatically R Mode)
        //                    "A" ==> (Atribute) 
        //                    "V" ==> (Value) The field + value

        //------------------------------------------------

        public static void FillXMLForm(string separator,
                                       string xMainTag, string xNameSpace, string filename,
                                       string tags, string names, string values, string modes, bool a)
        {
            List<ParamItem> listItem = extractParams(separator, tags, names, values, modes);

            // And we are supposed to have at least two items on the list.....
            // First one for default items..
            if (listItem == null) return;
            try
            {
                XmlDocument xmlDoc = new XmlDocument(); // Create an xml document object.

                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);

                XmlElement root; // New Root "Settings"   
                if (string.IsNullOrEmpty(xNameSpace))
                {
                    root = xmlDoc.CreateElement(xMainTag);
                }
                else
                {
                    // A prefixed main tag such as "p:Settings" is split on the colon; without a
                    // colon, prefix and local name are both the whole tag.
                    root = xmlDoc.CreateElement(xMainTag.Split(":".ToCharArray()).First(), xMainTag.Split(":".ToCharArray()).Last(), xNameSpace);
                }
                // DocumentElement is still null here, so the declaration goes in first and the
                // root follows it.
                xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(root);


                XmlNode currentNode = root;

                // Index 0 is the blank item from extractParams, so processing starts at 1.
                for (int i = 1; i < listItem.Count; i++)
                {
                    // A blank tag inherits the previous item's tag, except in R mode where a blank
                    // tag means the document root.
                    if (listItem[i].Mode != "R" && listItem[i].Tag == "") //R Id New Node 
                    {
                        listItem[i].Tag = listItem[i - 1].Tag;
                    }
                    if (listItem[i].Mode == "V")
                    {
                        // ".." appends directly to the current node without path lookup.
                        if (listItem[i].Tag == "..") //Inmediate Root
                            currentNode.AppendChild(xmlDoc.CreateElement(listItem[i].Name)).InnerText = listItem[i].Value;
                        else
                            getNode(currentNode, listItem[i].Tag, listItem[i - 1].Tag).AppendChild(xmlDoc.CreateElement(listItem[i].Name)).InnerText = listItem[i].Value;
                    }
                    // Attributes are added to the node the path resolves to, not to a newly
                    // created element.
                    if (listItem[i].Mode == "A")
                    {
                        getNode(currentNode, listItem[i].Tag, listItem[i - 1].Tag).Attributes.Append(xmlDoc.CreateAttribute(listItem[i].Name)).Value = listItem[i].Value;
                    }
                    if (listItem[i].Mode == "I")
                    {
                        getNode(currentNode, listItem[i].Tag, listItem[i - 1].Tag).AppendChild(xmlDoc.CreateElement(listItem[i].Name)).InnerText = listItem[i].Value;
                    }
                    if (listItem[i].Mode == "R")
                    {
                        if (listItem[i].Name != "")
                        {
                            //Create Child and place it in place to work with 
                            currentNode = getNode(xmlDoc.DocumentElement, listItem[i].Tag, listItem[i - 1].Tag).AppendChild(xmlDoc.CreateElement(listItem[i].Name));
                            // The tag is cleared after an R item so the next item with a blank tag
                            // resolves against the new current node instead of repeating this
                            // path.
                            listItem[i].Tag = "";
                        }
                        else // Go Back to The True Root in order to make child from it...
                        {
                            // An R item with no name resets the working node to the root element.
                            currentNode = xmlDoc.DocumentElement;
                        }
                    }
                }
                //Single code for save the file...
                XmlWriterSettings settings = new XmlWriterSettings(); //To write XML, first create a System.Xml.XmlWriterSettings object
                settings.Indent = true;
                settings.IndentChars = ("\t");

                using (XmlWriter writer = XmlWriter.Create(filename, settings)) //To write XML, second create a System.Xml.XmlWriter object using the static Create method.
                {
                    xmlDoc.Save(writer);//save the file to the local disk.
                }
            }
            catch (Exception err)
            {
                // Any failure while building or saving is only shown in a dialog; the file may be
                // missing or partly written.
                MessageBox.Show(string.Format("{0}\n {1}\n {2}\n {3}", err.Message, err.Source, err.StackTrace, err.TargetSite), "FillXMLForm", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }



        }
        //End Create Xml File
        //====================================================================================================


        //Load A variable as a string
        //     appName ==> Root        
        //    _filename ==> XML File Name
        //        field ==> Field name
        public static string XMLtoString(string appName, string _filename, string field)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument(); // Create an xml document object
                // Without a resolver, external DTDs and entities are not fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(_filename);
                // A missing field returns an empty string, but a missing appName element makes the
                // indexer null and throws, which is shown and also ends in "".
                return xmlDoc.DocumentElement[appName][field]?.InnerText ?? "";
            }
            catch (Exception err)
            {
                MessageBox.Show(string.Format("{0}\n {1}\n {2}\n {3}\n {4} {5} {6}", 
                                              err.Message, err.Source, err.StackTrace, err.TargetSite,
                                              appName, _filename, field),
                                              "XMLtoString", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Callers cannot tell a read error from an empty value; both return "".
            return "";
        }
      
        //Validate A Xml File With A XSD Known Schema
        public static string XMLXSDValidate(string  XSDFile, string  XMLFile)
        {
            // Validation runs fully inside the constructor, so the messages are complete once it
            // returns.
            XMLValidator xmlv = new XMLValidator(XSDFile,XMLFile);

            // An empty string means no errors or warnings were reported.
            return xmlv.Messages;

        }

    }

    public class XMLValidator
    {
        public string Messages { get; private set; } = "";
        public XMLValidator(string  XSDFile, string  XMLFile) 
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // A null target namespace takes the namespace declared in the schema file.
            readerSettings.Schemas.Add(null, XSDFile);
            readerSettings.ValidationType = ValidationType.Schema;
            readerSettings.ValidationEventHandler +=
                        new ValidationEventHandler(ValidationEventHandler);

            using (XmlReader reader = XmlReader.Create(XMLFile, readerSettings))
            {
                // Reading to the end is what triggers the validation events; the nodes themselves
                // are not used.
                while (reader.Read()) { }
            }
        }
        private void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Each finding is one line starting with Error or Warning followed by its position,
            // for example "Error [Line: 3, Column: 5]: ...".
            Messages += (((e.Severity == XmlSeverityType.Error) ? "Error" : "Warning")
                                 + string.Format(" [Line: {0}, Column: {1}]: {2}", e.Exception?.LineNumber, e.Exception?.LinePosition, e.Message) 
                                 + Environment.NewLine);

        }
    }


}
