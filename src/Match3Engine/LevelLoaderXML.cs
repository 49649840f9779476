/*
 * Deserializes XML into a caller-chosen type, read either from a file path or from a given stream.
 * DTD processing is ignored and no external resolver is used. Load closes the stream whether or
 * not deserialization succeeds. For a path, each call reopens the file; a stream passed to the
 * constructor can be read only once.
 */
namespace Match3Engine
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;

	public sealed class LevelLoaderXML
	{
		public LevelLoaderXML(string filename)
		{
			if (filename == null)
			{
				throw new ArgumentNullException("filename");
			}
			this._filename = filename;
			this._inputStream = null;
		}

		public LevelLoaderXML(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			this._filename = null;
			this._inputStream = stream;
		}

		public T Load<T>()
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			if (this._inputStream == null)
			{
				this._inputStream = new FileStream(this._filename, FileMode.Open);
			}
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			readerSettings.DtdProcessing = DtdProcessing.Ignore;
			readerSettings.XmlResolver = null;
			T result;
			try
			{
				using (XmlReader reader = XmlReader.Create(this._inputStream, readerSettings))
				{
					result = (T)xmlSerializer.Deserialize(reader);
				}
			}
			finally
			{
				this._inputStream.Close();
				// Only the path case drops the closed stream, so the next Load opens the file
				// again.
				if (this._filename != null)
				{
					this._inputStream = null;
				}
			}
			return result;
		}

		private string _filename;

		private Stream _inputStream;
	}
}
