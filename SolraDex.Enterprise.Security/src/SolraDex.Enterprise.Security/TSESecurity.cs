using System;
using System.Text;

namespace SolraDex.Enterprise.Security
{
    public class TSESecurity
    {
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("SolraDex.TSESecurity");

        // UTF-8 bytes of the text XOR-ed with the key, as Base64.
        public string XOREncrypt(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= Key[i % Key.Length];
            }
            return Convert.ToBase64String(data);
        }
    }
}
