using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ComicGo.Setting
{
	/// <summary>
	/// "[SECTION]" lines followed by "key=value" lines. The whole file is read by the constructor
	/// (a missing file reads as empty) and written back by Flush, keeping sections and keys in the
	/// order they were first added.
	/// </summary>
	public class INIFile
	{
		private string path;
		// section name -> OrderedDictionary of key -> value
		private OrderedDictionary sections = new OrderedDictionary();

		public INIFile(string path)
		{
			this.path = path;
			if(!File.Exists(path))
			{
				return;
			}

			OrderedDictionary section = null;
			foreach(string line in File.ReadAllLines(path))
			{
				string text = line.Trim();
				if(text.StartsWith("[") && text.EndsWith("]"))
				{
					section = getSection(text.Substring(1, text.Length - 2).Trim());
					continue;
				}

				int index = line.IndexOf('=');
				if(section != null && index > 0)
				{
					section[line.Substring(0, index).Trim()] = line.Substring(index + 1);
				}
			}
		}

		/// <summary>
		/// Used where the file may be new; a missing file is written by Flush.
		/// </summary>
		public INIFile(string path, bool create) : this(path)
		{
		}

		private OrderedDictionary getSection(string name)
		{
			OrderedDictionary section = (OrderedDictionary)sections[name];
			if(section == null)
			{
				section = new OrderedDictionary();
				sections[name] = section;
			}
			return section;
		}

		public string GetValue(string section, string key, string defaultValue)
		{
			OrderedDictionary keys = (OrderedDictionary)sections[section];
			if(keys == null || !keys.Contains(key))
			{
				return defaultValue;
			}
			return (string)keys[key];
		}

		public void SetValue(string section, string key, string value)
		{
			getSection(section)[key] = value;
		}

		public void SetValue(string section, string key, int value)
		{
			SetValue(section, key, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Written without exponent or trailing ".0", so whole numbers read back with int.Parse.
		/// </summary>
		public void SetValue(string section, string key, double value)
		{
			SetValue(section, key, value.ToString("0.################", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Stored as the file time; read back with DateTime.FromFileTime(long.Parse(...)).
		/// </summary>
		public void SetValue(string section, string key, DateTime value)
		{
			SetValue(section, key, value.ToFileTime().ToString(CultureInfo.InvariantCulture));
		}

		public void Flush()
		{
			List<string> lines = new List<string>();
			foreach(DictionaryEntry section in sections)
			{
				lines.Add("[" + section.Key + "]");
				foreach(DictionaryEntry key in (OrderedDictionary)section.Value)
				{
					lines.Add(key.Key + "=" + key.Value);
				}
			}
			File.WriteAllLines(path, lines);
		}
	}
}
