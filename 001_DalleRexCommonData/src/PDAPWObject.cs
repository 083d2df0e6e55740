/*
 * Node in a parent/child tree of objects, each holding its parent, an untyped list of children,
 * file information, an object type and a name.
 */
using System.Collections;
using DalleRex.CommonData;

namespace DalleRex.CommonData
{
	/// <summary>
	/// PO 부모 이하의 PO가 저장된 파일 정보에 대한 정의 
	/// </summary>
	public class PDAPWObject
	{
		private ArrayList		m_objChildObject		= new ArrayList();
		private FileInformation m_objFileInformation;
		private PDAPWObject		m_objParentObject;
		/// <summary>
		/// Readonly, but the constructor overwrites the Site initializer, so the value always comes
		/// from the caller.
		/// </summary>
		private readonly ObjectType m_objDataObjectType	= ObjectType.Site;
		private string			m_strName				= "";

		public PDAPWObject	Parent
		{
			get
			{
				return m_objParentObject;
			}
			set
			{
				m_objParentObject = value;
			}
		}
		public ArrayList Children
		{
			get
			{
				return m_objChildObject;
			}
			set
			{
				m_objChildObject = value;
			}
		}
		public FileInformation FileInfo
		{
			get
			{
				return m_objFileInformation;
			}
			set
			{
				m_objFileInformation = value;
			}
		}
		public string Name
		{
			get
			{
				return m_strName;
			}
		}
		public ObjectType DataObjectType
		{
			get
			{
				return m_objDataObjectType;
			}
		}

		/// <summary>
		/// Takes the name from the file information's FileName, so a null a_objFileInformation
		/// throws here.
		/// </summary>
		public PDAPWObject( PDAPWObject a_objParentObject, FileInformation a_objFileInformation, ObjectType a_objDataObjectType ):
			this( a_objParentObject, a_objFileInformation, a_objDataObjectType, a_objFileInformation.FileName )
		{

		}
		/// <summary>
		/// The new object is not added to the parent's Children; callers must keep both links in
		/// step.
		/// </summary>
		public PDAPWObject(PDAPWObject a_objParentObject, FileInformation a_objFileInformation, ObjectType a_objDataObjectType, string a_strName)
		{
			m_objParentObject		= a_objParentObject;
			m_objFileInformation	= a_objFileInformation;
			m_objDataObjectType		= a_objDataObjectType;
			m_strName				= a_strName;
		}
	}
}
