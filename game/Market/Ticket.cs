/*
 * Models a purchasable or grantable item. It has a store id, an in-app product id, a display name
 * and description, an owned quantity and an equipped flag. Node and Parse carry quantity and
 * equipped state to and from the store's save file. Parse applies them through Store.Instance, so
 * the store must exist while reading. Equality and hashing use only Id.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace Market
{

    [Serializable]
    public class Ticket : IItemStorageable
    {

        
        [SerializeField]
        protected string m_id;
        [SerializeField]
        protected string m_idIAP;
        [SerializeField]
        protected string m_description;
        [SerializeField]
        protected string m_name;
        /// <summary>
        /// Not marked for Unity serialization, so it starts false and is restored only from the
        /// save file.
        /// </summary>
        protected bool m_equipped;
        [SerializeField]
        protected float m_quantity;
        public Ticket(string id, string inapId, string name, string description, float quantity)
        {
            this.m_id = id;
            this.m_idIAP = inapId;
            this.m_quantity = quantity;
            this.m_description = description;
            this.m_name = name;
            this.m_equipped = false;
        }

        public string Id
        {
            get
            {
                return this.m_id;
            }
            set
            {
                this.m_id = value;
            }
        }
        
        public string IdIAP
        {
            get
            {
                return this.m_idIAP;
            }
            set
            {
                this.m_idIAP = value;
            }
        }

        public string Description
        {
            get
            {
                return this.m_description;
            }
            set
            {
                this.m_description = value;
            }
        }
        
        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
            }
        }

        public bool Equipped
        {
            get
            {
                return this.m_equipped;
            }
            set
            {
                this.m_equipped = value;
            }
        }
        
        public float Quantity
        {
            get
            {
                return this.m_quantity;
            }
            set
            {
                this.m_quantity = value;
            }
        }

        /// <summary>
        /// Owned means a quantity above zero; the equipped flag plays no part.
        /// </summary>
        public virtual bool IsBought()
        {
            if (this.Quantity > 0f)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Booleans and numbers are stored as text through ToString. Parse reads them back with
        /// AsBool and AsFloat.
        /// </summary>
        public virtual JSONNode Node()
        {
            JSONClass n = new JSONClass();
            n.Value = this.Id;
            n["Equipped"] = this.Equipped.ToString();
            n["Quantity"] = this.Quantity.ToString();
            return n;
        }
        
        public virtual void Parse(JSONNode node)
        {
            if (node == null)
                return;
            
            bool equipped = false;
            float quantity = 0f;
            
            equipped = node["Equipped"].AsBool;
            quantity = node["Quantity"].AsFloat;

            // Adds rather than assigns: a ticket already at 1 that reads 2 ends at 3. A saved 0
            // changes nothing, because Store.Give refuses zero.
            if (quantity != 0f)
                Store.Instance.Give(this, quantity);
           
            // Equip runs after the quantity is applied, since it refuses items with zero quantity.
            // In the other order, items owned only through the save would lose their equipped
            // state.
            if (equipped)
                Store.Instance.Equip(this);
        }

        /// <summary>
        /// An empty IAP id marks a ticket that is bought with coins only.
        /// </summary>
        public bool IsIAP()
        {
            return this.m_idIAP.Length > 0;
        }

        /// <summary>
        /// Two tickets with the same Id are equal whatever their other fields. GetHashCode agrees
        /// because it hashes the Id alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Ticket)
            {
                Ticket other = obj as Ticket;
                return other.Id.Equals(this.Id);
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
    }
}
