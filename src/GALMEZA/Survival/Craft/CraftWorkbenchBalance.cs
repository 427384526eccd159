/*
 * Holds one workbench balance row: a level, a time discard value, a Workbench type, and a Name
 * that GameWorkbench matches against its source name.
 */
using System;
using UnityEngine;
using GALMEZA.Survival.Enums;

namespace GALMEZA.Survival.Craft
{
    [Serializable]
    public class CraftWorkbenchBalance
    {
        [SerializeField]
        private int _level;
        [SerializeField]
        private float _timeDiscard;
        [SerializeField]
        private Workbench _type;

        /// <summary>
        /// Parameterless constructor for the database mapping used by
        /// Table&lt;CraftWorkbenchBalance&gt;().
        /// </summary>
        public CraftWorkbenchBalance()
        {

        }

        public CraftWorkbenchBalance(int level, Workbench wbType)
        {
            _level = level;
            _type = wbType;
        }

        public string Name { get; set; }

        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public float TimeDiscard
        {
            get { return _timeDiscard; }
            set { _timeDiscard = value; }
        }

        public Workbench WorkbenchType
        {
            get { return _type; }
            set { _type = value; }
        }

    }
}
