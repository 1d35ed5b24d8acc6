using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace AdminConsole.Forms
{
    class HostHistory
    {
        private readonly List<string> _history;
        private readonly string _fname = "app.local.cfg";

        public HostHistory()
        {
            _fname = AppDomain.CurrentDomain.BaseDirectory + "app.local.cfg";
            _history = new List<string>(10);
            if (File.Exists(_fname))
            {
                try
                {
                    string json = File.ReadAllText(_fname);
                    dynamic jData = JsonConvert.DeserializeObject(json);
                    foreach (var v in jData)
                    {
                        _history.Add(v.Value);
                    }
                }
                catch (Exception) { }
            }
        }

        public void SaveHistory(string[] newval)
        {
            _history.Clear();
            _history.AddRange(newval);
            string json = JsonConvert.SerializeObject(newval, Formatting.None);
            File.WriteAllText(_fname, json);
        }

        public object[] GetHistory()
        {
            return _history.ToArray();
        }

        public void AddToHistory(string value)
        {
            // Put on top
            if (_history.Contains(value)) _history.Remove(value);
            _history.Insert(0, value);
            string json = JsonConvert.SerializeObject(_history, Formatting.None);
            File.WriteAllText(_fname, json);
        }
    }
}
