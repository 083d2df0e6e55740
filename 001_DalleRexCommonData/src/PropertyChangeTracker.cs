using System;
using System.Collections;
using System.Reflection;
using Valmebex.Utilities;

namespace DalleRex.CommonData
{
	#region PropertyChangeTracker
	/// <summary>
	/// Tracks whether any changes have been made to properties.
	/// </summary>
	public class PropertyChangeTracker
	{
		private GenericDictionary m_objProperyChanges = new GenericDictionary();
		/// <summary>
		/// Names listed here are skipped by the snapshot, the dirty check and the rollback. IsDirty
		/// is listed from the start, since reading it runs the dirty check itself.
		/// </summary>
		protected string[] m_arPropertiesToIgnore = new string[]{"IsDirty"};
		public PropertyChangeTracker()
		{
		}
		/// <summary>
		/// Accesses the properties of the class directly to find out whether any changes have occured.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				// A property counts as modified when its ToString text differs from the snapshot,
				// or when it had no snapshot, including properties added after AcceptChanges.
				return GetModifiedProperties().Length != 0;
			}
		}
		/// <summary>
		/// Adds a property to the names that the snapshot, the dirty check and the rollback skip.
		/// </summary>
		public void IgnoreProperty(string strPropertyName)
		{
			if (!IsIgnoredProperty(strPropertyName))
			{
				string[] arProperties = new string[m_arPropertiesToIgnore.Length + 1];
				m_arPropertiesToIgnore.CopyTo(arProperties, 0);
				arProperties[m_arPropertiesToIgnore.Length] = strPropertyName;
				m_arPropertiesToIgnore = arProperties;
			}
		}
		public	bool IsIgnoredProperty(string strPropertyName)
		{
			bool retVal = false;
			foreach (string ignoredProp in m_arPropertiesToIgnore)
			{
				if (ignoredProp == strPropertyName)
				{
					retVal = true;
					break;
				}
			}
			return retVal;
		}
		public string[] GetModifiedProperties()
		{
			ArrayList retList = new ArrayList();
			foreach (PropertyInfo prop in this.GetType().GetProperties())
			{
				if (!IsIgnoredProperty(prop.Name))
				{
					object val = m_objProperyChanges[prop.Name];
					// A property whose value is now null counts as modified, unless its snapshot was
					// null too.
					if (val == null ? !m_objProperyChanges.ContainsKey(prop.Name) || prop.GetValue(this,null) != null : prop.GetValue(this,null)?.ToString() != val.ToString())
					{
						retList.Add(prop.Name);
					}
				}
			}			

			string[] retVal = new string[retList.Count];
			for (int i = 0; i < retVal.Length; i++)
			{
				retVal[i] = (string)retList[i];
			}
			return retVal;
		}

		public void AcceptChanges()
		{
			m_objProperyChanges.Clear();
			// Public fields are not properties, so changes to them are never tracked.
			foreach (PropertyInfo prop in this.GetType().GetProperties())
			{
				if(!IsIgnoredProperty(prop.Name))
				{
					m_objProperyChanges.Add(prop.Name, prop.GetValue(this, null));
				}
			}
		}
		public void RejectChanges()
		{
			foreach (string strPropName in m_objProperyChanges.Keys)
			{
				if (!IsIgnoredProperty(strPropName))
				{
					// Snapshot values are written back through the setters; a read-only property
					// in the snapshot throws here.
					this.GetType().GetProperty(strPropName).SetValue(this, m_objProperyChanges[strPropName], null);
				}
			}
		}
	}
	#endregion
	#region Collections
	#region EventConfigList
	public class EventConfigList : ArrayList
	{
		public int Add(EventConfig objEventConfig)
		{
			return base.Add(objEventConfig);
		}
		public void Remove(int iIndex)
		{
			// Out-of-range indices throw IndexOutOfRangeException rather than the
			// ArgumentOutOfRangeException that ArrayList gives.
			if (iIndex > Count-1 || iIndex < 0)
				throw new System.IndexOutOfRangeException();
			RemoveAt(iIndex);
		}
		public EventConfig Item(int iIndex)
		{
			return (EventConfig)this[iIndex];
		}
	}
	#endregion
	#region LoggingFunctionConfigList
	public class LoggingFunctionConfigList : ArrayList
	{		
		public int Add(LoggingFunctionConfig objLoggingFunctionConfig)
		{
			return base.Add(objLoggingFunctionConfig);
		}
		public void Remove(int iIndex)
		{
			if (iIndex > Count-1 || iIndex < 0)
				throw new System.IndexOutOfRangeException();
			RemoveAt(iIndex);
		}
		public LoggingFunctionConfig Item(int iIndex)
		{
			return (LoggingFunctionConfig)this[iIndex];
		}
	}
	#endregion
	#region ChannelConfigList
	public class ChannelConfigList : ArrayList
	{
		#region Methods
		#region Public
		/// <summary>
		/// This hides the ArrayList Add, so items of any type are accepted without the index being
		/// returned.
		/// </summary>
		public new void Add(Object item)
		{
			base.Add(item);
		}
		public int Add(ChannelConfig objChannelConfig)
		{
			return base.Add(objChannelConfig);
		}
		public void Remove(int iIndex)
		{
			if (iIndex > Count-1 || iIndex < 0)
				throw new System.IndexOutOfRangeException();
			RemoveAt(iIndex);
		}
		public ChannelConfig Item(int iIndex)
		{
			return (ChannelConfig)this[iIndex];
		}
		#endregion
		#endregion
	}
	#endregion
	#endregion
	#region Exceptions
	public class LoggedConfigException : ApplicationException
	{
		public LoggedConfigException(string strMessage): base(strMessage)
		{
		}
		public LoggedConfigException(string strMessage, Exception innerException): base(strMessage, innerException)
		{
		}
	}
	#endregion
}
