namespace Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// Summary description for Data.
	/// </summary>
	public class Data
	{
		/// <summary>
		/// Holds no state; the constructor does nothing.
		/// </summary>
		public Data()
		{
		}
	}
}
