/*
 * Adds nothing to Att; both constructors only forward to the matching base constructor.
 */
namespace GalveVan.Logic.Attributes
{
    public class VL1 : Att
    {
        public VL1()
            : base()
        { 
        }

        public VL1(string idf, string name)
            : base(idf, name)
        { 
        }
    }
}
