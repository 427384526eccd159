/*
 * A serializable item amount made of an id, a name and a count, each a property over a private
 * serialized field.
 */
using System;
using UnityEngine;

namespace GALMEZA.Survival.DataBase.GameClasses
{

    [Serializable]
    public class ItemBase
    {
        [SerializeField]
        private int _id;
        [SerializeField]
        private string _name;
        [SerializeField]
        private int _count;


        /// <summary>
        /// Copies the three values into a new object; copy must not be null.
        /// </summary>
        public ItemBase(ItemBase copy)
        {
            Id = copy.Id;
            Name = copy.Name;
            Count = copy.Count;
        }
        /// <summary>
        /// Writes the backing fields directly rather than through the properties.
        /// </summary>
        public ItemBase(int id, string name, int count)
        {
            this._id = id;
            this._name = name;
            this._count = count;
        }
        public ItemBase() { }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public override string ToString()
        {
            return string.Format("[ Id : {0}; Name : {1}; Count : {2}]", Id, Name, Count);
        }
    }
}
