// Stand-in for UnityEngine.WWWForm: form fields for UnityWebRequest.Post (url-encoded, or multipart with binary data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> names = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        readonly List<string> fileNames = new List<string>();
        readonly List<string> types = new List<string>();
        readonly string boundary = "----StubFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { names.Add(fieldName); values.Add(e.GetBytes(value ?? "")); fileNames.Add(null); types.Add("text/plain; charset=\"utf-8\""); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            names.Add(fieldName); values.Add(contents ?? new byte[0]); fileNames.Add(fileName ?? (fieldName + ".dat")); types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (!multipart)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < names.Count; i++)
                    {
                        if (i > 0) sb.Append('&');
                        sb.Append(Uri.EscapeDataString(names[i])).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(values[i])));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                MemoryStream ms = new MemoryStream();
                for (int i = 0; i < names.Count; i++)
                {
                    string head = "--" + boundary + "\r\nContent-Type: " + types[i] + "\r\nContent-disposition: form-data; name=\"" + names[i] + "\"" +
                        (fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"" : "") + "\r\n\r\n";
                    byte[] hb = Encoding.UTF8.GetBytes(head);
                    ms.Write(hb, 0, hb.Length);
                    ms.Write(values[i], 0, values[i].Length);
                    byte[] nl = Encoding.UTF8.GetBytes("\r\n");
                    ms.Write(nl, 0, nl.Length);
                }
                byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }
}
