/*
 * Loads the application configuration from the packaged file config/phconfig.xml. LoadConfig reads
 * the file into an XDocument, turns it back into text and passes it to loadConfigxml.
 * loadConfigxml scans that text with an XmlReader and copies the recognised values into a new
 * ConfigBean. The result is stored in application settings under "config", where About reads it,
 * and in StaticValue.cfg, whose url SoftOpen uses, so LoadConfig must run before either of them.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using evdevan.lib.bean;
using evdevan.lib.common.mobile;
using evdevan.lib.common.statics;
using System.Windows.Controls;
using System.IO.IsolatedStorage;

namespace evdevan.lib.common.Util
{
    public class LoadSource
    {
        public static void LoadConfig()
        {
            XDocument configXml = null;
            try
            {
                configXml = XDocument.Load("config/phconfig.xml");
            }
            catch (System.Xml.XmlException) { }
            // The loaded tree is written back to text so that loadConfigxml can read it with a
            // forward-only XmlReader.
            string configstr = configXml.Document.ToString() ;
            configstr= configstr.Trim() ;
            ConfigBean config = loadConfigxml(configstr);
            IsolatedStorageSettings.ApplicationSettings["config"] = config;
            StaticValue.cfg = config;
           
        }

        private static ConfigBean loadConfigxml(string xml)
        {

            XmlReader reader = XmlReader.Create(new StringReader(xml));
            ConfigBean bean = new ConfigBean();
            while (reader.Read())
            {

                // Every div element is scanned, so a value in a later div overwrites the same key
                // set by an earlier one.
                if (reader.IsStartElement() && reader.LocalName == "div")
                {
                    using (XmlReader childTree = reader.ReadSubtree())
                    {
                    while (childTree.Read())
                    {


                        if (childTree.NodeType == XmlNodeType.Element && !childTree.IsEmptyElement)
                        {
                            string elementName = childTree.Name;
                            // The name attribute chooses the field. The reader then steps to the
                            // element's first child, and only a text node directly inside an li is
                            // used. So <li name="url">text</li> sets url, while an li whose first
                            // child is a nested element sets nothing.
                            string elementValue = childTree["name"];
                            childTree.Read();
                            if (childTree.NodeType == XmlNodeType.Text && elementName.Equals("li"))
                            {
                                switch (elementValue)
                                {
                                    case "appid": bean.appid = childTree.Value; break;
                                    case "sdkv":
                                        bean.sdkv = childTree.Value; break;
                                    case "channel": bean.channel = childTree.Value; break;
                                    case "appname": bean.appname = childTree.Value; break;
                                    case "url": bean.url = childTree.Value; break;
                                    case "log":
                                        // The comparison is exact and case-sensitive: only "true"
                                        // turns logging on, and "True" or "1" leave it false.
                                        if (childTree.Value.Equals("true"))
                                        { bean.log = true; }
                                        else
                                        {
                                            bean.log = false;
                                        };
                                        break;
                                    default: break;

                                }
                                // Skips past the li's text; after any other node the loop's own Read
                                // moves on, so the next element is not stepped over.
                                childTree.Read();
                            }






                        }
                    }
                    }

                }

            }
            return bean;
        }
    }
}
