// Stand-in for the HttpMultipartParser package, which no registry here serves: only the members
// the REST client calls. It parses a multipart/form-data body for real and keeps its file parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace HttpMultipartParser
{
    public class FilePart
    {
        public string Name { get; set; }
        public string FileName { get; set; }
        public Stream Data { get; set; }
    }

    public class MultipartFormDataParser
    {
        public List<FilePart> Files { get; } = new List<FilePart>();

        /// <summary>The boundary is taken from the body's first line ("--boundary").</summary>
        public MultipartFormDataParser(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            var body = buffer.ToArray();
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(body); // one char per byte
            var firstLineEnd = text.IndexOf("\r\n", StringComparison.Ordinal);
            if (firstLineEnd < 0) throw new InvalidDataException("No multipart boundary.");
            var delimiter = "\r\n" + text.Substring(0, firstLineEnd);
            var position = firstLineEnd + 2;
            while (true)
            {
                var headersEnd = text.IndexOf("\r\n\r\n", position, StringComparison.Ordinal);
                var partEnd = text.IndexOf(delimiter, position, StringComparison.Ordinal);
                if (headersEnd < 0 || partEnd < 0 || headersEnd > partEnd) break;
                var headers = text.Substring(position, headersEnd - position);
                var fileName = Regex.Match(headers, "filename=\"?([^\";\r\n]*)", RegexOptions.IgnoreCase);
                if (fileName.Success)
                {
                    Files.Add(new FilePart
                    {
                        Name = Regex.Match(headers, "\\bname=\"?([^\";\r\n]*)", RegexOptions.IgnoreCase).Groups[1].Value,
                        FileName = fileName.Groups[1].Value,
                        Data = new MemoryStream(body, headersEnd + 4, partEnd - headersEnd - 4)
                    });
                }
                position = partEnd + delimiter.Length + 2;
            }
        }
    }
}
