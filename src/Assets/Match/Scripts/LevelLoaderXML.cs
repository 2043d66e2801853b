/*
 * Reads an object of a caller-chosen type from XML, either from a named file or from a stream the
 * caller supplies, and writes an object back out to a file. The constructor fixes the source. Load
 * opens the file only if no stream was given, deserializes with external resolution turned off,
 * and then closes the stream.
 */
using System;
using System.IO;       

using Match3Level;

using System.Text;
using System.Xml;      
using System.Xml.Serialization;

// для загрузки игровых уровней из XML
namespace Match3Engine
{
    // читать XML с данными уровня
    public sealed class LevelLoaderXML       
    {
        private string _filename;        // имя файла
        private Stream _inputStream;     // входящий поток данных

        public LevelLoaderXML(string filename)
        {
            if (filename == null) 
                throw new ArgumentNullException("filename");

            _filename = filename;
            _inputStream = null;
        }
    
        public LevelLoaderXML(Stream stream)
        {
            if (stream == null) 
                throw new ArgumentNullException("stream");

            _filename = null;
            _inputStream = stream;
        }

        public T Load<T>() 
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));

            // The file is opened only when no stream was supplied; FileMode.Open throws if the
            // file does not exist.
            if (_inputStream == null) 
                _inputStream = new FileStream(_filename, FileMode.Open);
            
            XmlReaderSettings settings = new XmlReaderSettings();
            // A null resolver stops the reader from fetching external DTDs or entities.
            settings.XmlResolver = null;

            T result;
            using (XmlReader reader = XmlReader.Create(_inputStream, settings))
            {
                result = (T)ser.Deserialize(reader);
            }
            // This closes the stream even when the caller supplied it.
            _inputStream.Close();           
           
            return result;
        }

        /// <summary>
        /// Save ignores the instance's source and overwrites fileName, since append is false.
        /// Encoding.GetEncoding throws on an unknown encoding name.
        /// </summary>
        public void Save<T>(T obj, string fileName, string encodingString = "UTF-8")
        {

            XmlDocument xmlDocument = new XmlDocument();
            XmlSerializer ser = new XmlSerializer(typeof(T));        
            Encoding encoding = Encoding.GetEncoding(encodingString);

            using (StreamWriter stream = new StreamWriter(fileName, false, encoding))
            {
                ser.Serialize(stream, obj);
            }
        }
    }
}
