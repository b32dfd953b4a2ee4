/*
 * Holds one node of an attribute tree: an identifier, a name, an index path and an array of child
 * nodes. Root is a node built from an id alone, with an empty name.
 */
using GalveVan.Logic.Items;
using JsonExSerializer;

namespace GalveVan.Logic.Attributes
{
	public class Att
	{ 
		private int[] path;
		/// <summary>
		/// Left out of JsonEx serialization.
		/// </summary>
		[JsonExIgnore]
		public int[] Path
		{
			get {return path;}
			set {path = value;}
		}
		
		protected string m_idf;
		public virtual string idf
		{
			get { return m_idf;}
			set {m_idf = value;}
		}
		
		public Att(){}
		public Att(string idf, string name)
		{
			m_idf=idf;
			m_name=name;
		}
		
		protected string m_name;
		public string name
		{
			get {return m_name;}
			set {m_name=value;}
		}
		
		/// <summary>
		/// Assigning null to sub stores an empty array, so a reader gets an empty array after a
		/// null assignment.
		/// </summary>
		protected Att[] m_sub = new Att[0];
		public virtual Att[] sub
		{
			get {return m_sub;}
			set {
				if (value == null){
					m_sub = new Att[0];
				}else{
					m_sub = value;
				}
			}
		}
		
	}
	
	public class Root: Att
	{
		public Root(){}
		public Root(string icid):base(icid, "")
		{}
	}
}
