/*
 * Converts between .NET values and XML-RPC value nodes in both directions, and renders a
 * subclass's document as indented UTF-8 text. ObjectToNode picks an element by the value's type
 * code, and passes Hashtable and ArrayList to HashtableToXml and ArrayListToXml, which call
 * ObjectToNode again for every key, value and item. NodeToObject reverses this by looking up the
 * lowercased element name and recursing into array data and struct members. Subclasses supply the
 * document through the abstract Xml property, which ToString serializes; ToHexString is a separate
 * byte-to-hex helper.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Renbelix.Core.XmlRpc {
    [Serializable]
    public abstract class XmlRpcObject {
        /// <summary>Gets the represented object as a XmlDocument.
        /// </summary>
        public abstract XmlDocument Xml { get;}
        
        /// <summary>Converts an object to the xmlrpc type and value node.
        /// Recursive with other <code>ObjectToNode</code> methods.
        /// </summary>
        protected internal XmlNode ObjectToNode(XmlDocument doc, object o)
        {
            XmlNode node = null;
            string type = null;
            string text = "";

            //
            // determine xml element based on object type
            //                       
            if (o != null) {
                // A null value, or any object that is not exactly a Hashtable or ArrayList, leaves
                // node null and text empty, so it becomes an empty text node.
                switch (System.Type.GetTypeCode(o.GetType())) {
                    case System.TypeCode.Boolean:
                        type = "boolean";
                        // Written as "1" or "0"; NodeToObject reads back true only for the exact
                        // text "1".
                        text = ((bool)o) == true ? "1" : "0";
                        break;
                    case System.TypeCode.String:
                        // Strings get no type element and become a bare text node, which
                        // NodeToObject reads through its default string branch.
                        text = (string)o;
                        break;                        
                    case System.TypeCode.DateTime:
                        type = "dateTime.iso8601";
                        System.DateTime datetime = (System.DateTime)o;
                        // The literal T sits between date and time; there is no zone or fraction,
                        // so milliseconds are dropped, and NodeToObject parses with this same
                        // pattern.
                        text = datetime.ToString("yyyyMMdd\"T\"HH:mm:ss");
                        break;
                    case System.TypeCode.Int64:
                    case System.TypeCode.UInt64:
                    case System.TypeCode.Single:
                    case System.TypeCode.Double:
                    case System.TypeCode.Decimal:
                        // 64-bit integers, float and decimal all go out as double and decode as
                        // double, so a long of 3 is written "3" and comes back as 3.0; longs
                        // beyond 2^53 can lose precision.
                        type = "double";
                        double y = System.Convert.ToDouble(o);
                        // ToString uses the invariant culture, so the decimal separator is always
                        // a period; double.Parse below uses the invariant culture too.
                        text = y.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case System.TypeCode.Char:
                    case System.TypeCode.SByte:
                    case System.TypeCode.Byte:
                    case System.TypeCode.Int16:
                    case System.TypeCode.UInt16:
                    case System.TypeCode.Int32:
                    case System.TypeCode.UInt32:
                        type = "int";
                        // A char becomes its code point, so 'A' gives 65; a UInt32 above
                        // int.MaxValue makes Convert.ToInt32 throw OverflowException.
                        int x = System.Convert.ToInt32(o);
                        text = x.ToString();
                        break;
                    case System.TypeCode.Object:
                        // The match is on the exact type name, so a class derived from Hashtable
                        // or ArrayList is not matched here.
                        switch (o.GetType().FullName) {
                            case "System.Collections.Hashtable":
                                node = HashtableToXml (doc, (Hashtable)o);
                                break;
                            case "System.Collections.ArrayList":
                                node = ArrayListToXml (doc, (ArrayList)o);
                                break;
                        }
                        break;
                }
            }
            if (node == null && text != null) {
                XmlText textContent = doc.CreateTextNode(text);
                // Typed values are wrapped in an element such as <int>5</int>; untyped text is
                // returned as the text node itself.
                if (type != null) {
                    node = doc.CreateElement(type);
                    node.AppendChild(textContent);
                }
                else {
                    node = textContent;
                }
            }
            return node;
        }

        private XmlNode HashtableToXml(XmlDocument doc, Hashtable table)
        {
            XmlElement structElement = doc.CreateElement("struct");
                        
            // Add member values

            foreach (object key in table.Keys) {
                XmlElement memberElem = doc.CreateElement("member");
                // Keys pass through ObjectToNode too, so an int key 5 is written as <int>5</int>
                // inside name, but NodeToObject reads name as InnerText and returns the key as the
                // string "5".
                memberElem.AppendChild(doc.CreateElement("name")).AppendChild(ObjectToNode (doc, key));
                memberElem.AppendChild(doc.CreateElement("value")).AppendChild(ObjectToNode (doc, table[key]));
                structElement.AppendChild(memberElem);
            }
            
            return structElement;
        }
        
        private XmlNode ArrayListToXml(XmlDocument doc, ArrayList array)
        {
            XmlNode arrayElement = doc.CreateElement("array");
            XmlNode dataElement = arrayElement.AppendChild(doc.CreateElement("data"));

            // add value positional values
            foreach (object n in array) {
                // Each item gets its own value element under data, which is the path NodeToObject
                // selects with data/value.
                dataElement.AppendChild(doc.CreateElement("value")).AppendChild(ObjectToNode(doc, n));
            }

            return arrayElement;
        }
        
        /// <summary>Converts an xml node to an object.
        /// Recursive with other <code>NodeToObject</code> methods.
        /// </summary>
        protected internal object NodeToObject(XmlNode xml)
        {
            // Element names are lowercased before lookup, so "dateTime.iso8601" matches. A bare
            // text node has the name "#text", which is not in the table, so it falls to the string
            // branch.
            Hashtable jumpTable = new Hashtable(20,0.5f);
            jumpTable.Add("array", 0);
            jumpTable.Add("struct", 1);
            jumpTable.Add("i4", 2);
            jumpTable.Add("int", 3);
            jumpTable.Add("boolean", 4);
            jumpTable.Add("double", 5);
            jumpTable.Add("datetime.iso8601", 6);
            jumpTable.Add("base64", 7);
            jumpTable.Add("string", 8);
            object value = null;
            
            if (xml == null) {
                // A value element with no child passes a null FirstChild here and decodes to an
                // empty string.
                return string.Empty;
            }
            object jump = jumpTable[xml.Name.ToLower()];
            switch (jump == null ? 8 : (int)jump) {
                case 0:     // "array":
                    ArrayList arrayList = new ArrayList();

                    // arrays represented with "data" as the first element
                    foreach (XmlNode e in xml.SelectNodes("data/value")) {
                        arrayList.Add(NodeToObject(e.FirstChild));
                    }
                    value = arrayList;
                    break;
                case 1: // "struct":
                    // handle struct elements
                                
                    Hashtable structHash = new Hashtable();
                                
                    foreach (XmlNode member in xml.SelectNodes("member")) {
                        string key = member.SelectSingleNode("name").InnerText;
                        object val = this.NodeToObject(member.SelectSingleNode("value").FirstChild);
                        // Hashtable.Add throws ArgumentException if two members share a name.
                        structHash.Add(key, val);
                    }    
                  
                    value = structHash;
                    break;
                case 2: // "i4":
                case 3: // "int":
                    value = int.Parse(xml.InnerText);
                    break;
                case 4: // "boolean":
                    // Any text other than exactly "1", including "true", yields false.
                    value = (xml.InnerText.Equals("1")) ? true : false;
                    break;
                case 5: // "double":
                    value = double.Parse(xml.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case 6: // "datetime.iso8601":
                    value = System.DateTime.ParseExact(xml.InnerText, "yyyyMMdd\"T\"HH:mm:ss", null);
                    break;
                case 7: // "base64":
                    // Base64 content is not decoded; callers get this fixed placeholder string.
                    value = "base64 UNHANDLED";
                    break;
                default: // "string":
                    value = xml.InnerText;
                    break;
            }

            if (value == null) {
                 value = string.Empty;
            }
            
            return value;          
        }
                                
        /// <summary>Converts this object to an xml string representation.</summary>
        public override string ToString() 
        {
            MemoryStream ms = new MemoryStream();
            // The writer emits UTF-8 with an XML declaration from WriteStartDocument, and indents
            // the output.
            XmlTextWriter w = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
            w.Formatting = System.Xml.Formatting.Indented;
            w.WriteStartDocument();
            Xml.WriteTo(w);
            w.Flush();
            // The stream is rewound after Flush so the reader starts from the declaration rather
            // than at the end of what was written.
            ms.Position = 0;
            StreamReader sr = new StreamReader(ms);
            string temp = sr.ReadToEnd();
            if (ms != null) {
                ms.Close();
            }
            if (sr != null) {
                sr.Close();
            }
            return temp;
        }

        public static string ToHexString(byte[] bytes)
        {
            // Two hex characters per byte: b >> 4 picks the high nibble and b & 0xF the low one,
            // so the bytes 0x1F, 0xA0 give "1FA0".
            char[] chars = new char[bytes.Length * 2];
            for (int i = 0; i < bytes.Length; i++) {
                int b = bytes[i];
                chars[i * 2] = hexDigits[b >> 4];
                chars[i * 2 + 1] = hexDigits[b & 0xF];
            }
            return new string (chars);
        }

        /// <summary>
        /// Indexed by a nibble value from 0 to 15, giving uppercase digits.
        /// </summary>
        private static char[] hexDigits = {
                                              '0', '1', '2', '3', '4', '5', '6', '7',
                                              '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
                                          };
    }
}
