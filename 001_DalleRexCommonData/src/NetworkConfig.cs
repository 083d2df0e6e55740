/*
 * Loads a list of named network phone numbers from the config file when constructed, seeding four
 * default entries when none are configured. It offers lookups by number or by name, plus
 * enumeration over the loaded array. The nested enumerator reads the outer class's private array
 * directly, so foreach over NetworkConfig walks the same entries that GetNetworks returns.
 */
using System.Collections;

namespace DalleRex.CommonData
{
	/// <summary>
	/// This class reads the modem network settings from the config file.
	/// It contains many Network instance.
	/// </summary>
	public class NetworkConfig : IEnumerable
	{
		public NetworkConfig()
		{
			Load();
		}
		
		/// <summary>
		/// Reads Total from the Network section, defaulting to 0. A missing or zero Total writes
		/// four default entries and a Total of 4 back to the config file before reading them.
		/// </summary>
		private void Load()
		{
			Valmebex.Utilities.ConfigFile configFile = new Valmebex.Utilities.ConfigFile();

			int count = configFile.GetInteger(m_Network, "Total", 0);
			if (count == 0)
			{
				// * For the first version.
				configFile.SetString(m_Network, "Total", "4");   
				configFile.SetString("Network/Network1", "Name", "02");
				configFile.SetString("Network/Network1", "Number", "00447717989012");
				configFile.SetString("Network/Network2", "Name", "Orange");
				configFile.SetString("Network/Network2", "Number", "00447800000110");
				configFile.SetString("Network/Network3", "Name", "Vodafone");
				configFile.SetString("Network/Network3", "Number", "23533420141500");
				configFile.SetString("Network/Network4", "Name", "T-Mobile");
				configFile.SetString("Network/Network4", "Number", "00447717989012");

				count = 4;
			} 

			m_Networks = new Network[count];
			// Keys are numbered from 1 while the array is numbered from 0, so Network/Network1
			// fills m_Networks[0]; a missing Name or Number reads as an empty string.
			for(int i=1; i<=count; i++)
			{
				string key = "Network/Network" + i.ToString();
				string name = configFile.GetString(key, "Name", "");
				string number = configFile.GetString(key, "Number", "");

				m_Networks[i-1] = new Network( name, number );
			}
		}

		///<summary>
		/// Find Network instancs by Phone Number. Network can be more than one.
		///</summary>
		public Network[]  FindByNumber(string number)
		{
			ArrayList  networks = new ArrayList();

			foreach(Network n in this)
			{
				if ( n.PhoneNumber == number )
				{
					networks.Add(n);
				}
			}

			Network[] ret = new Network[networks.Count];
			for (int i = 0; i < networks.Count; i++)
			{
				ret[i] = networks[i] as Network;
			}

			return ret;
		}

		/// <summary>
		/// Returns the internal array itself, so element changes made by a caller are seen by later
		/// lookups.
		/// </summary>
		public Network[] GetNetworks()
		{
			return m_Networks;
		}


		///<summary>
		/// Find Network instancs by Name.
		///</summary>
		public Network FindByName(string name)
		{
			foreach(Network n in this)
			{
				if ( n.Name == name )
				{
					return n;
				}
			}
			return null;
		}
				
		public NetEnumerator GetEnumerator() // non-IEnumerable version   
		{      
			return new NetEnumerator(this);  
		}  
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() 
		// IEnumerable version   
		{      
			return GetEnumerator();    
		} 


		public class Network
		{
			public Network(string name, string number){
				m_Name			= name;
				m_Number		= number;
			}


			public string Name
			{
				get
				{
					return m_Name;
				}
			}

			public string PhoneNumber
			{
				get
				{
					return m_Number;
				}
			}

			public override string ToString()
			{
				return string.Format("{0}({1})", m_Name, m_Number);
			}
		
			public string Text
			{
				get
				{
					return this.ToString();
				}
			}

			private string		m_Name;
			private string		m_Number;
		}

		private Network[]		m_Networks;
		
		private const string    m_Network			= "Network";

		/// <summary>
		/// Starts before the first element; Current is only valid after MoveNext has returned true,
		/// otherwise indexing throws.
		/// </summary>
		public class NetEnumerator : IEnumerator 
		{      
			int nIndex;      
			NetworkConfig collection;      
			
			public NetEnumerator(NetworkConfig coll) 
			{         
				collection = coll;         
				nIndex = -1;      
			}      

			public void Reset()
			{         
				nIndex = -1;      
			}      
			
			public bool MoveNext()
			{         
				nIndex++;         
				return (nIndex < collection.m_Networks.GetLength(0));      
			}      
			
			public object Current      
			{         
				get { return (collection.m_Networks[nIndex]); }      
			}  
		}  


	}
}
