/*
 * A ticket for one skater type with a fixed coin price. Its id and IAP id are both "S" followed by
 * the type's number, and the type is also saved and read back.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace Market
{
    [Serializable]
    public class TicketSkater : Ticket
    {
        [SerializeField]
        private eSkaterType m_skaterType;
        [SerializeField]
        private int m_price;

        public TicketSkater(eSkaterType pType) : base(string.Empty, string.Empty, string.Empty, string.Empty, 1f)
        {
            // For example, a type whose value is 2 gets the id "S2".
            m_id = "S" + ((int)pType).ToString();
            m_idIAP = m_id;
            m_skaterType = pType;
        }

        public eSkaterType skaterType
        {
            get
            {
                return m_skaterType;
            }
        }

        public int getPrice
        {
            get
            {
                return m_price;
            }
        }

        public override JSONNode Node()
        {
            JSONNode n = base.Node();
            n["Skater"] = ((int)skaterType).ToString();
            return n;
        }

        /// <summary>
        /// The base Parse runs first. The type is then overwritten from the "Skater" field when the
        /// entry exists.
        /// </summary>
        public override void Parse(JSONNode node)
        {
            base.Parse(node);
            if (node != null)
            {
                m_skaterType = (eSkaterType)node["Skater"].AsInt;
            }
        }
    }
}
