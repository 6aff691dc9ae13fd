// Stand-in for SmartLocalization: texts read from the language file shipped under Resources/Localization.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        readonly Dictionary<string, string> _texts;

        LanguageManager(string language)
        {
            var file = Path.Combine(Resources.Folder, "Localization", "Language." + language + ".json");
            _texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
        }

        public static LanguageManager Instance { get { return Engine.Shared(() => new LanguageManager("en")); } }

        public string GetTextValue(string key)
        {
            string text;
            _texts.TryGetValue(key, out text);
            return text;
        }
    }
}
