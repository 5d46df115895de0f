/*
 * Saves any object to a file and loads it back, either as XML through XmlSerializer or in binary
 * through BinaryFormatter, and either at a plain path or inside an IsolatedStorageFile. The public
 * Load and Save overloads only choose a format and a store, then call one of four private helpers.
 * Overloads without a format use XML, and any format value other than Binary also falls to XML.
 * Each helper closes its stream in a finally block and has no catch, so I/O or serializer errors
 * reach the caller as exceptions rather than as a false result.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.IsolatedStorage;
using System.Security.Policy;

namespace RalriLin
{
    // Use default SerializedFormatType of "Document"
    public class ObjectXMLSerializer
    {
        public ObjectXMLSerializer()
        {
        }
        /// <summary>
        /// ObjectToLoad gives only the runtime type to read. The deserialized object is a new
        /// instance, so callers must use the return value.
        /// </summary>
        public virtual object Load(object ObjectToLoad, string XMLFilePathName)
        {
            return LoadFromDocumentFormat(ObjectToLoad, XMLFilePathName, null);
        }

        /// <summary>
        /// Binary loading ignores ObjectToLoad entirely and returns whatever object the file holds.
        /// </summary>
        public virtual object Load(object ObjectToLoad, string XMLFilePathName, SerializedFormatType SerializedFormat)
        {
            switch (SerializedFormat)
            {
                case SerializedFormatType.Binary:
                    ObjectToLoad = LoadFromBinaryFormat(ObjectToLoad, XMLFilePathName, null);
                    break;
                case SerializedFormatType.Document:
                default:
                    ObjectToLoad = LoadFromDocumentFormat(ObjectToLoad, XMLFilePathName, null);
                    break;
            }
            return ObjectToLoad;
        }

        /// <summary>
        /// Same dispatch as the overload above, but reads from the given isolated store; a null
        /// store means a plain file path.
        /// </summary>
        public virtual object Load(object ObjectToLoad, string XMLFilePathName, SerializedFormatType SerializedFormat, IsolatedStorageFile isolatedStorageFolder)
        {
            switch (SerializedFormat)
            {
                case SerializedFormatType.Binary:
                    ObjectToLoad = LoadFromBinaryFormat(ObjectToLoad, XMLFilePathName, isolatedStorageFolder);
                    break;
                case SerializedFormatType.Document:
                default:
                    ObjectToLoad = LoadFromDocumentFormat(ObjectToLoad, XMLFilePathName, isolatedStorageFolder);
                    break;
            }
            return ObjectToLoad;
        }

        /// <summary>
        /// XML-only load from the isolated store, or from a plain path when the store is null.
        /// </summary>
        public virtual object Load(object ObjectToLoad, string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)
        {
            return LoadFromDocumentFormat(ObjectToLoad, XMLFilePathName, isolatedStorageFolder);
        }

        /// <summary>
        /// Opens with FileMode.Open, so a missing file throws. The stream is closed even when
        /// Deserialize throws.
        /// </summary>
        private object LoadFromBinaryFormat(object ObjectToLoad, string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)
        {
            FileStream fs = null;
            try
            {
                BinaryFormatter b = new BinaryFormatter();
                if (isolatedStorageFolder == null)
                {
                    fs = new FileStream(XMLFilePathName, FileMode.Open);
                }
                else
                {
                    fs = new IsolatedStorageFileStream(XMLFilePathName, FileMode.Open, isolatedStorageFolder);
                }
                return b.Deserialize(fs);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// ObjectToLoad must not be null, because its GetType picks the XmlSerializer type. Closing
        /// the reader also closes the stream under it.
        /// </summary>
        private object LoadFromDocumentFormat(object ObjectToLoad, string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)
        {
            TextReader txtReader = null;
            try
            {
                Type type;
                type = ObjectToLoad.GetType();
                XmlSerializer x = new XmlSerializer(type);
                if (isolatedStorageFolder == null)
                {
                    txtReader = new StreamReader(XMLFilePathName);
                }
                else
                {
                    txtReader = new StreamReader(new IsolatedStorageFileStream(XMLFilePathName, FileMode.Open, isolatedStorageFolder));
                }
                ObjectToLoad = x.Deserialize(txtReader);
            }
            finally
            {
                if (txtReader != null)
                {
                    txtReader.Close();
                }
            }
            return ObjectToLoad;
        }

        /// <summary>
        /// Saves as XML to a plain path.
        /// </summary>
        public virtual bool Save(object ObjectToSave, string XMLFilePathName)
        {
            return SaveToDocumentFormat(ObjectToSave, XMLFilePathName, null);
        }
        /// <summary>
        /// A format other than Binary writes XML. The result is true on success; failures throw
        /// instead.
        /// </summary>
        public virtual bool Save(object ObjectToSave, string XMLFilePathName, SerializedFormatType SerializedFormat)
        {
            bool functionReturnValue = false;
            switch (SerializedFormat)
            {
                case SerializedFormatType.Binary:
                    functionReturnValue = SaveToBinaryFormat(ObjectToSave, XMLFilePathName, null);
                    break;
                case SerializedFormatType.Document:
                default:
                    functionReturnValue = SaveToDocumentFormat(ObjectToSave, XMLFilePathName, null);
                    break;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// The isolated store overload of the format switch; a null store writes to a plain path.
        /// </summary>
        public virtual bool Save(object ObjectToSave, string XMLFilePathName, SerializedFormatType SerializedFormat, IsolatedStorageFile isolatedStorageFolder)
        {
            bool functionReturnValue = false;
                        
            switch (SerializedFormat)
            {
                case SerializedFormatType.Binary:
                    functionReturnValue = SaveToBinaryFormat(ObjectToSave, XMLFilePathName, isolatedStorageFolder);
                    break;
                case SerializedFormatType.Document:
                default:
                    functionReturnValue = SaveToDocumentFormat(ObjectToSave, XMLFilePathName, isolatedStorageFolder);
                    break;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// XML-only save to the isolated store, or to a plain path when the store is null.
        /// </summary>
        public virtual bool Save(object ObjectToSave, string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)
        {
            return SaveToDocumentFormat(ObjectToSave, XMLFilePathName, isolatedStorageFolder);
        }

        /// <summary>
        /// Serializes by the object's runtime type. Both StreamWriter on a path and FileMode.Create
        /// replace any existing file. The result becomes true only once Serialize has finished.
        /// </summary>
        private bool SaveToDocumentFormat(object ObjectToSave, string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)
        {
            TextWriter txtWriter = null;
            bool functionReturnValue = false;
            try
            {
                Type type;
                type = ObjectToSave.GetType();
                XmlSerializer x = new XmlSerializer(type);
                if (isolatedStorageFolder == null)
                {
                    txtWriter = new StreamWriter(XMLFilePathName);
                }
                else
                {
                    txtWriter = new StreamWriter(new IsolatedStorageFileStream(XMLFilePathName, FileMode.Create, isolatedStorageFolder));
                }
                x.Serialize(txtWriter, ObjectToSave);
                functionReturnValue = true;
            }
            finally
            {
                if (txtWriter != null)
                {
                    txtWriter.Close();
                }
            }
            return functionReturnValue;
        }
        /// <summary>
        /// FileMode.Create creates or truncates the file. The object's type must be serializable
        /// for BinaryFormatter, or Serialize throws and the file may be left partly written.
        /// </summary>
        private bool SaveToBinaryFormat(object ObjectToSave, string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)
        {
            FileStream fs = null;
            bool functionReturnValue = false;
            try
            {
                BinaryFormatter b = new BinaryFormatter();
                if (isolatedStorageFolder == null)
                {
                    fs = new FileStream(XMLFilePathName, FileMode.Create);
                }
                else
                {
                    fs = new IsolatedStorageFileStream(XMLFilePathName, FileMode.Create, isolatedStorageFolder);
                }
                b.Serialize(fs, ObjectToSave);
                functionReturnValue = true;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return functionReturnValue;
        }
    }
}
