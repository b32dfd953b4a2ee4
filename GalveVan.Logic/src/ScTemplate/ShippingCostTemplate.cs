/*
 * Holds one shipping cost template and orders templates by name without regard to case. Most
 * fields come straight from the server. The nullable ints tell an unset value apart from zero.
 */
using System;
using GalveVan.Logic.Common;

namespace GalveVan.Logic.ScTemplate
{
    public class ShippingCostTemplate: IComparable<ShippingCostTemplate>
    {
        /// <summary>
        /// Copies only Scid, Name and Status. Scid is a class reference, so both templates then
        /// share the same ID object. The other properties are left as they were.
        /// </summary>
        public void Fill(ShippingCostTemplate other)
        {
            this.Scid = other.Scid;
            this.Name = other.Name;
            this.Status = other.Status;
        }

        public ID Scid
        {
            set;
            get;
        }
    
        public string Name
        {
            set;
            get;
        }

        public string Status
        {
            set;
            get;
        }

        /// <summary>
        /// Nullable, so null means "not set" as distinct from 0. The same holds for the other int?
        /// properties.
        /// </summary>
        public int? SaveAllArea
        {
            set;
            get;
        }

        public int? AreaShippingCostChoice
        {
            set;
            get;
        }

        public string ValuationMethod
        {
            set;
            get;
        }

        public int? Calculation
        {
            set;
            get;
        }

        public string DefaultUnitType
        {
            set;
            get;
        }

        public string Freight
        {
            set;
            get;
        }


        public string PricePackages
        {
            set;
            get;
        }

        public int? NoSet
        {
            set;
            get;
        }

        public string UnitType
        {
            set;
            get;
        }

        public string OperationTime
        {
            set;
            get;
        }

        #region IComparable Members

        /// <summary>
        /// Case-insensitive, so "Express" and "express" compare equal. A null Name sorts before any
        /// non-null name.
        /// </summary>
        public int CompareTo(ShippingCostTemplate other)
        {
            return String.Compare(this.Name, other.Name, true);
        }

        #endregion
    }
}
