/*
 * Stores up to six variant dimension strings plus a framework code for an item variant, keyed by
 * id. ToString joins the dimensions that are set into one label; FrameworkCode takes no part in
 * it. All fields start as empty strings, so a fresh variant renders as an empty string.
 */
using System.Linq;
using System.Text;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    /// <summary>
    /// A entity to hold Item variants
    /// </summary>
    public class Variant : Entity
    {
        #region fields

        /// <summary>
        /// Backs the FrameworkCode property; it is kept separate from the dimensions and is not
        /// shown in ToString.
        /// </summary>
        string framworkCode;
        string variantDimension1;
        string variantDimension2;
        string variantDimension3;
        string variantDimension4;
        string variantDimension5;
        string variantDimension6;

        #endregion

        /// <summary>
        /// Setting every field to an empty string rather than null lets ToString's IsNullOrEmpty
        /// checks skip unset dimensions uniformly.
        /// </summary>
        public Variant(string id)
            : base(id)
        {
            framworkCode = string.Empty;
            variantDimension1 = string.Empty;
            variantDimension2 = string.Empty;
            variantDimension3 = string.Empty;
            variantDimension4 = string.Empty;
            variantDimension5 = string.Empty;
            variantDimension6 = string.Empty;
        }

        public string FrameworkCode
        {
            get { return framworkCode; }
            set { framworkCode = value; }
        }

        public string VariantDimension1
        {
            get { return variantDimension1; }
            set { variantDimension1 = value; }
        }

        public string VariantDimension2
        {
            get { return variantDimension2; }
            set { variantDimension2 = value; }
        }

        public string VariantDimension3
        {
            get { return variantDimension3; }
            set { variantDimension3 = value; }
        }

        public string VariantDimension4
        {
            get { return variantDimension4; }
            set { variantDimension4 = value; }
        }

        public string VariantDimension5
        {
            get { return variantDimension5; }
            set { variantDimension5 = value; }
        }

        public string VariantDimension6
        {
            get { return variantDimension6; }
            set { variantDimension6 = value; }
        }

        #region methods
        /// <summary>
        /// Appends dimensions 1 to 6 in order, adding " - " before each one from dimension 2 onward
        /// and skipping null or empty ones. With "Red", empty, "XL" it returns "Red - XL". If
        /// dimension 1 is empty and dimension 2 is "M", the result is " - M".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(variantDimension1))
                sb.Append(variantDimension1);
            if (!string.IsNullOrEmpty(variantDimension2))
                sb.Append(" - " + variantDimension2);
            if (!string.IsNullOrEmpty(variantDimension3))
                sb.Append(" - " + variantDimension3);
            if (!string.IsNullOrEmpty(variantDimension4))
                sb.Append(" - " + variantDimension4);
            if (!string.IsNullOrEmpty(variantDimension5))
                sb.Append(" - " + variantDimension5);
            if (!string.IsNullOrEmpty(variantDimension6))
                sb.Append(" - " + variantDimension6);
            return sb.ToString();
        }
        #endregion

    }
}
