/*
 * A ticket that bundles several items, each an item id with a quantity. They are kept as a fixed
 * array that Unity serializes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Market
{
    [Serializable]
    public class TicketPack : Ticket
    {
        [SerializeField]
        protected PackItem[] m_items;

        public TicketPack(string id, string inapId, string name, string description, 
            float quantity, IEnumerable<PackItem> items): 
        base(id, inapId, name, description, quantity)
        {
            SetItems(items);
        }

        public PackItem[] Items
        {
            get
            {
                return m_items;
            }
            set
            {
                SetItems(value);
            }
        }

        /// <summary>
        /// Walks the sequence twice: first to count it so the array is sized exactly, then to copy
        /// it. A sequence of three items gives an array of length 3. The Items setter also comes
        /// here, so the array stored is a new one, not the caller's.
        /// </summary>
        public void SetItems(IEnumerable<PackItem> items)
        {
            int total = 0;
            IEnumerator<PackItem> enumerator = items.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ++total;
            }
            m_items = new PackItem[total];
            total = 0;
            foreach (PackItem item in items)
            {
                m_items[total++] = item;
            }
        }
    }

    /// <summary>
    /// One entry of a pack: the item id and how many of it are included.
    /// </summary>
    [Serializable]
    public class PackItem
    {
        public string item;
        public float quantity;
    }
}
