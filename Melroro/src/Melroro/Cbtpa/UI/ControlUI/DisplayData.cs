/*
 * A serializable lookup entry. CodeId is matched against a cell's text, CodeName replaces it on
 * screen, and ImageName names a colour or an image file for DataGridTextBoxColumnEx.
 */
using System;
using System.Windows.Forms;
using System.Resources;
namespace Melroro.Cbtpa.UI.ControlUI
{
	[Serializable]
	public class DisplayData
	{
	    public DisplayData()
	    {}

	    private string codeId="";
        private string codeName="";
        private string imageName="";
	    public string CodeId
	    {
            get{return codeId;}
            set{codeId=value;}
	    }

	    public string CodeName
	    {
            get{return codeName;}
            set{codeName=value;}
	    }
        public string ImageName
        {
            get { return imageName; }
            set { imageName = value; }
        }


	    /// <summary>
	    /// Copies this entry's three values into the given object, not the other way round.
	    /// copyData must not be null.
	    /// </summary>
	    public void Copy(DisplayData copyData)
	    {
            copyData.CodeId=CodeId;
	        copyData.CodeName=CodeName;
            copyData.ImageName=ImageName;
	    }
	  }	
}
