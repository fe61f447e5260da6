/*
 * Shows customers in customer_lookup_item rows, one Name per row. SetItems swaps the list and
 * rebinds every visible row. When a row is tapped, its holder hands back a position, and the
 * lambda built in OnCreateViewHolder resolves it against the current list before passing the
 * customer to the listener.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Customers;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class CustomerLookupAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null until the first SetItems call; ItemCount then returns 0, so binding never indexes
        /// into it.
        /// </summary>
        private List<Customer> customers;

        private Action<Customer> itemClickedListener;

        public CustomerLookupAdapter(Action<Customer> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Customer> customers)
        {
            this.customers = customers;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (customers == null)
                    return 0;

                return customers.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var customer = customers[position];

            var itemViewHolder = holder as CustomerViewHolder;

            if (customer != null && itemViewHolder != null)
            {
                itemViewHolder.ItemName.Text = customer.Name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new CustomerViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.customer_lookup_item, parent), position =>
                                    {
                                        // Rejects a null list, -1 from an unbound holder, and any
                                        // position beyond a list that a later SetItems made
                                        // shorter.
                                        if (customers == null || position < 0 || position >= customers.Count)
                                            return;

                                        var customer = customers[position];

                                        if (this.itemClickedListener != null && customer != null)
                                        {
                                            this.itemClickedListener(customer);
                                        }
                                    });

        }
    }
}
