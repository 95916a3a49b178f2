// Replacement for the maker's framework (Core.Localisation): texts from the game's strings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Core.Localisation
{
    public static class TextManager
    {
        static Dictionary<string, string> s_texts;

        /// <summary>
        /// The text for the key from Data/strings.json beside the program; the key itself when missing.
        /// </summary>
        public static string Get(string key)
        {
            s_texts ??= JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "strings.json")));
            return key != null && s_texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
