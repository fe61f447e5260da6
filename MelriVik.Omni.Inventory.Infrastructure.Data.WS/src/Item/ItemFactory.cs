/*
 * Converts item data between the LSOmni inventory contract types and the domain item types, in
 * both directions, under one overloaded BuildEntity name. The first four overloads map contract to
 * domain and the last four map domain to contract. In each direction, the Item overload calls the
 * Variant, UnitOfMeasure and Barcode overloads of that same direction for its nested members, and
 * the compiler picks each overload by the static type of its argument. Every overload returns null
 * for a null input, so an absent nested member stays null, and no state is kept between calls.
 */
using System.Collections.Generic;
using LSOmni.Contracts.Data.Inventory;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Item
{
    public class ItemFactory
    {
        public MelriVik.Omni.Inventory.Core.Domain.Items.Item BuildEntity(LSOmni.Contracts.Data.Inventory.Item item)
        {
            if (item == null) return null;
            // Core.Domain.Items.Item resolves through the enclosing MelriVik.Omni.Inventory
            // namespace. A bare Item at this point would name the surrounding WS.Item namespace
            // rather than a type, so every item type here is written with its namespace path.
            MelriVik.Omni.Inventory.Core.Domain.Items.Item retVal = new Core.Domain.Items.Item(item.Id);
            retVal.Barcode = BuildEntity(item.Barcode);
            retVal.BaseUOM = BuildEntity(item.BaseUOM);
            retVal.Description = item.Description;
            retVal.Description2 = item.Description2;
            // When the contract has no ItemUOMs list, nothing is added and the domain item keeps
            // the collection it was constructed with.
            if (item.ItemUOMs != null)
            {
                foreach (var uom in item.ItemUOMs)
                {
                    // Each unit goes through the UnitOfMeasure overload, so a null element in the
                    // source list is added as a null entry.
                    retVal.ItemUOMs.Add(BuildEntity(uom));
                }
            }
            retVal.ProductGroupCode = item.ProductGroupCode;
            retVal.PurchaseUOM = BuildEntity(item.PurchaseUOM);
            retVal.SalesUOM = BuildEntity(item.SalesUOM);
            retVal.ScaleItem = item.ScaleItem;
            retVal.Variant = BuildEntity(item.Variant);
            retVal.VendorId = item.VendorId;
            retVal.VendorItemId = item.VendorItemId;
            return retVal;
        }

        public MelriVik.Omni.Inventory.Core.Domain.Items.Variant BuildEntity(LSOmni.Contracts.Data.Inventory.Variant variant)
        {
            if (variant == null) return null;
            MelriVik.Omni.Inventory.Core.Domain.Items.Variant retVal = new Core.Domain.Items.Variant(variant.Id);
            // The contract property is spelled FramworkCode and the domain one FrameworkCode, and
            // the two Variant overloads map one to the other. The six dimension values are copied
            // unchanged.
            retVal.FrameworkCode = variant.FramworkCode;
            retVal.VariantDimension1 = variant.VariantDimension1;
            retVal.VariantDimension2 = variant.VariantDimension2;
            retVal.VariantDimension3 = variant.VariantDimension3;
            retVal.VariantDimension4 = variant.VariantDimension4;
            retVal.VariantDimension5 = variant.VariantDimension5;
            retVal.VariantDimension6 = variant.VariantDimension6;

            return retVal;
        }

        public MelriVik.Omni.Inventory.Core.Domain.Items.UnitOfMeasure BuildEntity(LSOmni.Contracts.Data.Inventory.UnitOfMeasure uom)
        {
            if (uom == null) return null;
            // Only Code and Qty cross over, both through the constructor, and the reverse overload
            // carries the same two values.
            MelriVik.Omni.Inventory.Core.Domain.Items.UnitOfMeasure retVal = new Core.Domain.Items.UnitOfMeasure(uom.Code, uom.Qty);
            return retVal;
        }

        public MelriVik.Omni.Inventory.Core.Domain.Items.Barcode BuildEntity(LSOmni.Contracts.Data.Inventory.Barcode barcode)
        {
            if (barcode == null) return null;
            // The domain Barcode takes its Id through the constructor, whereas the reverse
            // overload sets Id as a property on a contract Barcode built without arguments.
            MelriVik.Omni.Inventory.Core.Domain.Items.Barcode retVal = new Core.Domain.Items.Barcode(barcode.Id);
            retVal.Description = barcode.Description;
            retVal.ItemId = barcode.ItemId;
            retVal.UnitOfMeasureCode = barcode.UnitOfMeasureCode;
            return retVal;
        }




        /// <summary>
        /// Mirror of the first overload: builds a contract item from a domain item with the same
        /// fields and uses the domain-to-contract overloads below for nested members.
        /// </summary>
        public LSOmni.Contracts.Data.Inventory.Item BuildEntity(MelriVik.Omni.Inventory.Core.Domain.Items.Item item)
        {
            if (item == null) return null;
            LSOmni.Contracts.Data.Inventory.Item retVal = new LSOmni.Contracts.Data.Inventory.Item(item.Id);
            retVal.Barcode = BuildEntity(item.Barcode);
            retVal.BaseUOM = BuildEntity(item.BaseUOM);
            retVal.Description = item.Description;
            retVal.Description2 = item.Description2;
            // A new list is always assigned, so the contract item carries an empty list rather
            // than null when the domain item has no units.
            retVal.ItemUOMs = new List<LSOmni.Contracts.Data.Inventory.UnitOfMeasure>();
            // item.ItemUOMs is read without a null check, so a domain item whose ItemUOMs is null
            // makes this loop throw NullReferenceException.
            foreach (var uom in item.ItemUOMs)
            {
                retVal.ItemUOMs.Add(BuildEntity(uom));
            }
            retVal.ProductGroupCode = item.ProductGroupCode;
            retVal.PurchaseUOM = BuildEntity(item.PurchaseUOM);
            retVal.SalesUOM = BuildEntity(item.SalesUOM);
            retVal.ScaleItem = item.ScaleItem;
            retVal.Variant = BuildEntity(item.Variant);
            retVal.VendorId = item.VendorId;
            retVal.VendorItemId = item.VendorItemId;
            return retVal;
        }

        public LSOmni.Contracts.Data.Inventory.Variant BuildEntity(MelriVik.Omni.Inventory.Core.Domain.Items.Variant variant)
        {
            if (variant == null) return null; 
            // Here the unqualified Variant resolves to the contract type through the
            // LSOmni.Contracts.Data.Inventory using directive, matching the declared type of
            // retVal.
            LSOmni.Contracts.Data.Inventory.Variant retVal = new Variant(variant.Id);
            retVal.FramworkCode = variant.FrameworkCode;
            retVal.VariantDimension1 = variant.VariantDimension1;
            retVal.VariantDimension2 = variant.VariantDimension2;
            retVal.VariantDimension3 = variant.VariantDimension3;
            retVal.VariantDimension4 = variant.VariantDimension4;
            retVal.VariantDimension5 = variant.VariantDimension5;
            retVal.VariantDimension6 = variant.VariantDimension6;

            return retVal;
        }

        public LSOmni.Contracts.Data.Inventory.UnitOfMeasure BuildEntity(MelriVik.Omni.Inventory.Core.Domain.Items.UnitOfMeasure uom)
        {
            if (uom == null) return null;
            LSOmni.Contracts.Data.Inventory.UnitOfMeasure retVal = new LSOmni.Contracts.Data.Inventory.UnitOfMeasure(uom.Code, uom.Qty);
            return retVal;
        }

        public LSOmni.Contracts.Data.Inventory.Barcode BuildEntity(MelriVik.Omni.Inventory.Core.Domain.Items.Barcode barcode)
        {
            if (barcode == null) return null;
            LSOmni.Contracts.Data.Inventory.Barcode retVal = new LSOmni.Contracts.Data.Inventory.Barcode();
            retVal.Id = barcode.Id;
            retVal.Description = barcode.Description;
            retVal.ItemId = barcode.ItemId;
            retVal.UnitOfMeasureCode = barcode.UnitOfMeasureCode;
            return retVal;

        }
    }
}
