/*
 * Wraps a Word document and produces its bytes without reading the file on disk. GetDocumentBytes
 * takes the document's flat WordOpenXML string, and OpenXMLtoPackage rebuilds it part by part into
 * a zip package in memory. The result is paired with Name in a DocumentPackage. SaveCopyAs writes
 * those same bytes to the target path after the base step. The supported-format check passes when
 * SaveFormat maps to a non-empty extension.
 */
using Microsoft.Office.Interop.Word;
using AlvaFen.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace AlvaFen.Addins
{
    public class WordDocument : OfficeDocument
    {
        protected readonly Document _document;

        public WordDocument(Document document)
        {
            _document = document;
        }

        public override string Name
        {
            get
            {
                if (Path.HasExtension(_document.Name))
                    return _document.Name;
                else
                    return _document.Name + GetFileExtension(false);
            }
        }

        public override string FullName
        {
            get
            {
                return _document.FullName;
            }
        }

        public override string DefaultFileExtension
        {
            get
            {
                return OfficeFileTypes.GetWordFileTypeExtensions(_document.SaveFormat);
            }
        }

        protected override void SaveCopyAs(string Filename)
        {
            base.SaveCopyAs(Filename);
            var doc_pack = GetDocumentBytes();
            using (FileStream fs = new FileStream(Filename, FileMode.OpenOrCreate, FileAccess.Write))
            {
                // OpenOrCreate does not truncate, so the length is cut to zero first; otherwise a
                // 6 KB package written over a 10 KB file would leave 4 KB of old bytes at the end.
                fs.SetLength(0);
                fs.Position = 0;
                fs.Write(doc_pack.Data, 0, doc_pack.Data.Length);
                fs.Flush();
                fs.Close();
            }
        }

        public override DocumentPackage GetDocumentBytes()
        {
            using (var file = new MemoryStream())
            {
                // The package is disposed inside OpenXMLtoPackage, so the zip is complete when
                // ToArray copies the bytes out.
                OpenXMLtoPackage(_document.WordOpenXML, file);
                var data = file.ToArray();
                return new DocumentPackage(Name, data);
            }
        }

        private void OpenXMLtoPackage(string openXMLdocument, Stream stream)
        {
            // Clearing the stream means the package is always built fresh, never over earlier
            // content.
            stream.SetLength(0);
            var packageschema = "http://schemas.microsoft.com/office/2006/xmlPackage";
            using (var package = System.IO.Packaging.Package.Open(stream, FileMode.OpenOrCreate))
            {
                // With DtdProcessing.Prohibit, input containing a DTD throws instead of being
                // parsed, and with no resolver no external resource is fetched.
                var readerSettings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
                var document = new XPathDocument(System.Xml.XmlReader.Create(new StringReader(openXMLdocument), readerSettings));
                var nav = document.CreateNavigator();
                var packageNamespaceManager = new System.Xml.XmlNamespaceManager(nav.NameTable);
                packageNamespaceManager.AddNamespace("pkg", packageschema);
                // Each pkg:part element becomes one package part: its pkg:name attribute gives the
                // relative part URI and its pkg:contentType the content type.
                var it = nav.Select("//pkg:part", packageNamespaceManager);
                while (it.MoveNext())
                {
                    Uri uri = new Uri(it.Current.GetAttribute("name", packageschema), UriKind.Relative);
                    var part = package.CreatePart(uri, it.Current.GetAttribute("contentType", packageschema),
                                                  System.IO.Packaging.CompressionOption.Maximum);
                    String innerouterxml = it.Current.InnerXml;

                    // A part holds either wrapped XML or base64 text. The wrapper tags are
                    // stripped by plain string replacement, so only the exact opening-tag forms
                    // listed here are removed.
                    if (innerouterxml.Contains("xmlData"))
                    {
                        innerouterxml = innerouterxml.Replace("<pkg:xmlData xmlns:pkg=\"" + packageschema + "\">", "").
                            Replace("<pkg:xmlData pkg:originalXmlEncoding=\"utf-8\" xmlns:pkg=\"" + packageschema + "\">", "")
                            .Replace("</pkg:xmlData>", "");
                        byte[] bytes = System.Text.UTF8Encoding.UTF8.GetBytes(innerouterxml);
                        part.GetStream().Write(bytes, 0, bytes.Length);
                    }
                    else if (innerouterxml.Contains("binaryData"))
                    {
                        innerouterxml = innerouterxml.Replace("<pkg:binaryData xmlns:pkg=\"" + packageschema + "\">", "").
                            Replace("</pkg:binaryData>", "");
                        // Text that is not valid base64 makes Convert throw, which aborts the
                        // whole conversion.
                        byte[] bytes = Convert.FromBase64String(innerouterxml);
                        part.GetStream().Write(bytes, 0, bytes.Length);
                    }
                    else
                    {
                        // The part was already created above, so an unrecognized one stays in the
                        // package with no content.
                        LocalContent.GetLogger().LogIt("Unknown xml content in Word open xml:" + Environment.NewLine + innerouterxml, NLog.LogLevel.Error);
                    }
                }
                package.Flush();
            }
        }

        protected override bool CheckIfSupportedFormat()
        {
            string test = OfficeFileTypes.GetWordFileTypeExtensions(_document.SaveFormat);

            if (!string.IsNullOrEmpty(test))
                return true;
            return false;
        }

        public override List<string> AlowedFileExtensions
        {
            get
            {
                return new List<string>() { ".docx" };
            }
        }
    }
}
