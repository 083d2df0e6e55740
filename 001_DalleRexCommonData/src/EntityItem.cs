/*
 * Pairs an entity name with its data text; both start as empty strings and are read and written
 * through plain properties without checks.
 */
namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for EntityItem.
	/// </summary>
	public class EntityItem
	{
		private string m_sData      = "";
		private string m_sEntityName = "";
		
		public EntityItem()
		{

		}
		#region Accesors		

		public string Data
		{
			get {return m_sData;}
			set {m_sData = value;}
		}
		public string EntityName
		{
			get {return m_sEntityName;}
			set {m_sEntityName = value;}
		}
		#endregion
	}
}
