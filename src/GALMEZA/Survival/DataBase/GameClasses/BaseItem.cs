/*
 * Serializable base for item definitions with an id, a name and a stack count; Id and Name wrap
 * private serialized fields, while StackCount is an auto-property that Unity does not serialize.
 */
using UnityEngine;

namespace GALMEZA.Survival.DataBase.GameClasses
{
    [System.Serializable]
    public class BaseItem
    {
        [SerializeField]
        private int _id;
        [SerializeField]
        private string _name;
        public int StackCount { get; set; }

        public int Id {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return string.Format("[BaseItem: Id={0}, Name={1}, StackCount={2} ]", Id, Name, StackCount);
        }

    }
}
