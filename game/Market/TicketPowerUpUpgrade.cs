/*
 * An upgrade ticket whose quantity is its current level and whose price depends on that level.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace Market
{
    [Serializable]
    public class TicketPowerUpUpgrade : Ticket
    {
        [SerializeField]
        private int[] m_price;

        public TicketPowerUpUpgrade(string pId) : base(string.Empty, string.Empty, string.Empty, string.Empty, 1f)
        {
            m_id = pId;
            m_idIAP = m_id;
        }

        public int Price
        {
            get
            {
                // Quantity indexes the price list. With prices {100, 200, 300}, level 1 costs 200,
                // and level 3, the end of the list, costs 0.
                if (m_quantity == m_price.Length)
                {
                    return 0;
                }
                return m_price[(int)m_quantity];
            }
        }
    }
}
