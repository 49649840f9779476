// Stand-in for UnityEngine's WWWForm (Unity engine, not served by any registry): collects fields and encodes them as url-encoded or multipart form data.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> _names = new List<string>();
        private readonly List<byte[]> _values = new List<byte[]>();
        private readonly List<string> _fileNames = new List<string>();
        private readonly List<string> _mimeTypes = new List<string>();
        /// <summary>
        /// The boundary is fixed and the same for every form, unlike Unity's WWWForm, which makes a
        /// random one for each form.
        /// </summary>
        private readonly string _boundary = "----UnityWWWFormBoundary7MA4YWxkTrZu0gW";
        private bool _hasBinary;

        public void AddField(string fieldName, string value)
        {
            Add(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, null);
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            _hasBinary = true;
            Add(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        /// <summary>The encoded body: "name=value&..." without binary data, multipart/form-data with it.</summary>
        public byte[] data
        {
            // This stub has no headers property, so nothing here reports the multipart
            // Content-Type with its boundary; Unity's WWWForm returns it in headers.
            get { return _hasBinary ? Multipart() : UrlEncoded(); }
        }

        private void Add(string name, byte[] value, string fileName, string mimeType)
        {
            _names.Add(name);
            _values.Add(value);
            _fileNames.Add(fileName);
            _mimeTypes.Add(mimeType);
        }

        private byte[] UrlEncoded()
        {
            var text = new StringBuilder();
            for (int i = 0; i < _names.Count; i++)
            {
                if (i > 0)
                    text.Append('&');
                text.Append(WWW.EscapeURL(_names[i])).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(_values[i])));
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        private byte[] Multipart()
        {
            using (var stream = new MemoryStream())
            {
                for (int i = 0; i < _names.Count; i++)
                {
                    var head = new StringBuilder();
                    head.Append("--").Append(_boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(_names[i]).Append('"');
                    if (_fileNames[i] != null)
                        head.Append("; filename=\"").Append(_fileNames[i]).Append('"');
                    head.Append("\r\n");
                    head.Append("Content-Type: ").Append(_mimeTypes[i] ?? "text/plain; charset=utf-8").Append("\r\n\r\n");
                    Write(stream, head.ToString());
                    stream.Write(_values[i], 0, _values[i].Length);
                    Write(stream, "\r\n");
                }
                Write(stream, "--" + _boundary + "--\r\n");
                return stream.ToArray();
            }
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
