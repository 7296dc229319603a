/*
 * Converts between plist XML text and Hashtable/ArrayList trees. Parsing loads the XML with DTDs
 * ignored, unwraps the plist root, reads the top dict recursively and merges it into the caller's
 * table. Saving writes the table through the recursive value writer, optionally encrypts the text,
 * and writes the file. Both methods report failure as false instead of throwing.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Reads and writes XML property lists: integer, real, true/false, date, string, array (ArrayList)
/// and dict (Hashtable). With encrypted set the whole text goes through ELNETROSecurity.
/// </summary>
public class PListManager
{
	/// <summary>
	/// h is created when null and keeps its entries; parsed keys overwrite matching ones, and a
	/// failed parse leaves h untouched.
	/// </summary>
	public static bool ParsePListFile(string text, ref Hashtable h, bool encrypted, bool masterKey)
	{
		if (h == null) h = new Hashtable();
		if (text == null) return false;
		// A null from decryption counts as a failed parse.
		if (encrypted) text = ELNETROSecurity.Instance.DecryptString(text.Trim(), masterKey);
		if (text == null) return false;
		try
		{
			XmlDocument doc = new XmlDocument();
			XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
			using (XmlReader reader = XmlReader.Create(new StringReader(text), settings))
			{
				doc.Load(reader);
			}
			XmlElement root = doc.DocumentElement;
			// The first child element under plist is taken, and a top-level value that is not a
			// dict fails the parse.
			if (root != null && root.Name == "plist") root = FirstElement(root);
			Hashtable dict = root == null ? null : ReadValue(root) as Hashtable;
			if (dict == null) return false;
			foreach (DictionaryEntry e in dict) h[e.Key] = e.Value;
			return true;
		}
		catch
		{
			// Any exception, such as a malformed number or an unknown element, becomes false.
			return false;
		}
	}

	public static bool SavePlistToFile(string path, Hashtable h, bool encrypted, bool masterKey)
	{
		try
		{
			MemoryStream ms = new MemoryStream();
			// Encrypted output is not indented, and the UTF-8 encoding writes no byte-order mark.
			XmlWriterSettings settings = new XmlWriterSettings { Indent = !encrypted, IndentChars = "\t", Encoding = new UTF8Encoding(false) };
			using (XmlWriter w = XmlWriter.Create(ms, settings))
			{
				w.WriteStartDocument();
				w.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
				w.WriteStartElement("plist");
				w.WriteAttributeString("version", "1.0");
				WriteValue(w, h ?? new Hashtable());
				w.WriteEndElement();
			}
			string text = Encoding.UTF8.GetString(ms.ToArray());
			if (encrypted) text = ELNETROSecurity.Instance.EncryptString(text, masterKey);
			File.WriteAllText(path, text);
			return true;
		}
		catch
		{
			return false;
		}
	}

	private static XmlElement FirstElement(XmlNode node)
	{
		foreach (XmlNode n in node.ChildNodes)
		{
			if (n is XmlElement) return (XmlElement)n;
		}
		return null;
	}

	private static object ReadValue(XmlElement e)
	{
		switch (e.Name)
		{
		// Numbers use the invariant culture both ways, so a real saved as 1.5 reads back as 1.5
		// whatever the device's locale.
		case "integer": return int.Parse(e.InnerText.Trim(), CultureInfo.InvariantCulture);
		case "real": return double.Parse(e.InnerText.Trim(), CultureInfo.InvariantCulture);
		case "true": return true;
		case "false": return false;
		// Dates are read as UTC and returned in local time.
		case "date": return DateTime.Parse(e.InnerText.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime();
		case "string": return e.InnerText;
		case "array":
			ArrayList list = new ArrayList();
			foreach (XmlNode n in e.ChildNodes)
			{
				if (n is XmlElement) list.Add(ReadValue((XmlElement)n));
			}
			return list;
		case "dict":
			Hashtable dict = new Hashtable();
			// Keys and values alternate; a value with no key before it is skipped, and a repeated
			// key keeps its last value.
			string key = null;
			foreach (XmlNode n in e.ChildNodes)
			{
				if (!(n is XmlElement)) continue;
				if (n.Name == "key") key = n.InnerText;
				else if (key != null) { dict[key] = ReadValue((XmlElement)n); key = null; }
			}
			return dict;
		}
		throw new FormatException("Unknown plist element " + e.Name);
	}

	/// <summary>
	/// Types are tested in order: Hashtable, then IList, bool, DateTime, floating types as real,
	/// enums and integers as integer, and anything else as a string.
	/// </summary>
	private static void WriteValue(XmlWriter w, object v)
	{
		if (v is Hashtable)
		{
			// keys in order, so that the same table always gives the same file
			ArrayList keys = new ArrayList(((Hashtable)v).Keys);
			keys.Sort(StringComparer.Ordinal);
			w.WriteStartElement("dict");
			foreach (object k in keys)
			{
				w.WriteElementString("key", Convert.ToString(k));
				WriteValue(w, ((Hashtable)v)[k]);
			}
			w.WriteEndElement();
		}
		else if (v is IList)
		{
			w.WriteStartElement("array");
			foreach (object o in (IList)v) WriteValue(w, o);
			w.WriteEndElement();
		}
		else if (v is bool) w.WriteElementString((bool)v ? "true" : "false", null);
		else if (v is DateTime) w.WriteElementString("date", ((DateTime)v).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
		else if (v is float || v is double || v is decimal) w.WriteElementString("real", Convert.ToDouble(v).ToString("R", CultureInfo.InvariantCulture));
		else if (v is Enum || v is int || v is short || v is long || v is byte || v is sbyte || v is ushort || v is uint) w.WriteElementString("integer", Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture));
		else w.WriteElementString("string", Convert.ToString(v));
	}
}
