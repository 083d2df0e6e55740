using System;
using System.Collections;
using System.Collections.Specialized;


namespace DalleRex.CommonData
{
	/// <summary>
	/// A Collection for scanned and processed information. Keys ignore case; enumeration gives
	/// DictionaryEntry items, and the collection converts to a StringDictionary copy.
	/// </summary>
	public class ExtraParameterCollection : IEnumerable
	{
		#region Accessors
		public string this[string s]
		{
			get
			{
				// Missing keys read as "", and null writes are stored as "", so callers never get
				// null.
				return tcollections[s] == null ? "" : tcollections[s].ToString();
			}
			set 
			{
				tcollections[s] = value == null ? "" : value;
			}
		}
		#endregion

		public bool ContainsKey(string s)
		{
			return tcollections.ContainsKey(s);
		}

		public void Add(string s, string value)
		{
			tcollections.Add(s, value == null ? "" : value);
		}

		public IEnumerator GetEnumerator()
		{
			return tcollections.GetEnumerator();
		}

		public static implicit operator StringDictionary(ExtraParameterCollection collection)
		{
			if (collection == null)
				return null;
			StringDictionary objCopy = new StringDictionary();
			foreach (DictionaryEntry objEntry in collection)
				objCopy[(string)objEntry.Key] = (string)objEntry.Value;
			return objCopy;
		}

		#region Privates
		private Hashtable tcollections = new Hashtable(StringComparer.OrdinalIgnoreCase);
		#endregion
	}
}
