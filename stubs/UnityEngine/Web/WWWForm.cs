// Stand-in for Unity's UnityEngine.WWWForm: text fields sent as application/x-www-form-urlencoded, names and values escaped
// as WWW.EscapeURL does (UTF-8, space as '+').
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public WWWForm() { }

        public void AddField(string fieldName, string value)
        {
            if (value == null) throw new System.ArgumentNullException("value");
            fields.Add(UnityWebRequest.EscapeURL(fieldName) + "=" + UnityWebRequest.EscapeURL(value));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        internal byte[] data { get { return Encoding.ASCII.GetBytes(string.Join("&", fields)); } }
    }
}
