/*
 * Holds one currency's id, display name and amount in Unity-serialized fields. It also turns the
 * amount into a JSON object and reads it back, so the store can save and reload it under the
 * currency's id.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace Market
{
    [Serializable]
    public class Currency : IItemStorageable
    {
        [SerializeField]
        protected string m_id;
        [SerializeField]
        protected float m_stock;
        [SerializeField]
        protected string m_name;

        public Currency(string id, float stock, string name)
        {
            m_id = id;
            m_stock = stock;
            m_name = name;
        }

        public string Id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        public float Stock
        {
            get
            {
                return m_stock;
            }
            set
            {
                m_stock = value;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// Only Stock goes into the node. Id and name are not written, because the store keys each
        /// node by id and the rest keeps its configured value.
        /// </summary>
        public virtual JSONNode Node()
        {

            JSONClass n = new JSONClass();
            n["Stock"] = Stock.ToString();
            return n;
        }
        public virtual void Parse(JSONNode node)
        {
            // Store.Read passes the entry it looked up by id. That entry is null when the save
            // file has no such currency, and the stock then stays as it is.
            if (node == null)
                return;
            Stock = node["Stock"].AsFloat;
        }
    }
}
