/*
 * Like VL1, adds no members; both constructors pass their arguments straight to Att.
 */
namespace GalveVan.Logic.Attributes
{
    public class VL2 : Att
    {
        public VL2()
            : base()
        { 
        }

        public VL2(string idf, string name)
            : base(idf, name)
        { 
        }
    }
}
