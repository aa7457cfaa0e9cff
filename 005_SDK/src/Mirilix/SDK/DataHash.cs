using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace Mirilix.SDK
{
	/// <summary>
	/// Settings bag by key. Values keep the type they were set with and are read back through
	/// the typed getters; UpdateSettings keeps the current values as the saved state and
	/// RestoreSettings goes back to it.
	/// </summary>
	public class DataHash : MarshalByRefObject
	{
		protected Hashtable m_oData;
		protected Hashtable m_oSaved;

		public DataHash()
		{
			m_oData		= new Hashtable();
			m_oSaved	= new Hashtable();
		}

		public object Get(string pKey)
		{
			return m_oData[pKey];
		}

		public string GetString(string pKey)
		{
			object v = m_oData[pKey];
			if (v == null)
				return null;
			if (v is bool)
				return (bool)v ? "1" : "0";
			if (v is Enum)
				return Convert.ToInt32(v).ToString(CultureInfo.InvariantCulture);
			if (v is IConvertible)
				return Convert.ToString(v, CultureInfo.InvariantCulture);
			return v.ToString();
		}

		public bool GetBool(string pKey)
		{
			object v = m_oData[pKey];
			if (v == null)
				return false;
			if (v is bool)
				return (bool)v;
			if (v is string)
			{
				string s = ((string)v).Trim();
				if (s.Length == 0)
					return false;
				double d;
				if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return d != 0;
				return bool.Parse(s);
			}
			return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
		}

		public int GetInt(string pKey)
		{
			object v = m_oData[pKey];
			if (v == null)
				return 0;
			if (v is bool)
				return (bool)v ? 1 : 0;
			if (v is string)
			{
				string s = ((string)v).Trim();
				if (s.Length == 0)
					return 0;
				int n;
				if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
					return n;
				double d;	// not a number: 0, as a missing value
				double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
				return (int)d;
			}
			return Convert.ToInt32(v, CultureInfo.InvariantCulture);
		}

		public double GetDouble(string pKey)
		{
			object v = m_oData[pKey];
			if (v == null)
				return 0.0;
			if (v is bool)
				return (bool)v ? 1.0 : 0.0;
			if (v is string)
			{
				string s = ((string)v).Trim();
				if (s.Length == 0)
					return 0.0;
				double d;	// not a number: 0, as a missing value
				double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
				return d;
			}
			return Convert.ToDouble(v, CultureInfo.InvariantCulture);
		}

		public void Set(string pKey, object pValue)
		{
			m_oData[pKey] = pValue;
		}

		public void SetString(string pKey, object pValue)
		{
			if (pValue is bool)
				m_oData[pKey] = (bool)pValue ? "1" : "0";
			else
				m_oData[pKey] = (pValue == null) ? null : Convert.ToString(pValue, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Copies the values of pSource into this hash (keys pSource lacks are kept).
		/// </summary>
		public void CopyInto(DataHash pSource)
		{
			foreach (DictionaryEntry e in pSource.m_oData)
				m_oData[e.Key] = e.Value;
		}

		public DataHash CreateCopy()
		{
			DataHash copy	= new DataHash();
			copy.CopyInto(this);
			return copy;
		}

		/// <summary>
		/// Reads a &lt;PageSetup Name=".." Index=".."&gt; node; returns its name or null.
		/// </summary>
		public string ReadFromXmlNode(XmlNode pNode)
		{
			XmlNode name = pNode.Attributes.GetNamedItem("Name");
			if (name == null)
				return null;

			XmlNode index = pNode.Attributes.GetNamedItem("Index");
			if (index != null)
				m_oData["Index"] = index.Value;

			foreach (XmlNode n in pNode.SelectNodes("Value"))
			{
				XmlNode key = n.Attributes.GetNamedItem("Key");
				if (key != null)
					m_oData[key.Value] = n.InnerText;
			}

			UpdateSettings();
			return name.Value;
		}

		/// <summary>
		/// Writes this hash as a &lt;PageSetup&gt; element; only the keys in pPersistList (all when null).
		/// </summary>
		public void WriteXml(XmlTextWriter pWriter, string pKey, ArrayList pPersistList)
		{
			string index = GetString("Index");

			pWriter.WriteStartElement("PageSetup");
			pWriter.WriteAttributeString("Name", pKey);
			pWriter.WriteAttributeString("Index", index == null ? "0" : index);

			foreach (string key in m_oData.Keys)
			{
				if (key == "Index" || !(m_oData[key] is IConvertible) || (pPersistList != null && !pPersistList.Contains(key)))
					continue;
				string v = GetString(key);
				if (v == null)
					continue;
				pWriter.WriteStartElement("Value");
				pWriter.WriteAttributeString("Key", key);
				pWriter.WriteString(v);
				pWriter.WriteEndElement();
			}

			pWriter.WriteEndElement();
		}

		public virtual void UpdateSettings()
		{
			m_oSaved = (Hashtable)m_oData.Clone();
		}

		public virtual void RestoreSettings()
		{
			m_oData = (Hashtable)m_oSaved.Clone();
		}
	}
}
