/*
 * Holds a pack's balance row and turns its JsonString into item/chance pairs with Unity's
 * JsonUtility. The parse happens the first time pairs is read, and the result is cached.
 * PairIntFloatArray and its nested PairIntFloat are marked Serializable, so JsonUtility can fill
 * their public fields.
 */
using GALMEZA.Servicies.Database;
using System;
using UnityEngine;

namespace GALMEZA.Survival.Packs
{
    public class Pack
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string JsonString { get; set; }

        PairIntFloatArray _pairs;
        /// <summary>
        /// The parsed object is cached in _pairs, so later changes to JsonString are not picked up.
        /// </summary>
        public PairIntFloatArray pairs
        {
            get
            {
                if (_pairs == null)
                {
                    _pairs = JsonUtility.FromJson<PairIntFloatArray>(JsonString);
                }
                return _pairs;
            }
        }
    }

    [Serializable]
    public class PairIntFloatArray
    {
        public PairIntFloat[] pairs = new PairIntFloat[]
        {
            new PairIntFloat()
            {
                chance = 0.1f,
                itemId = 1
            },
            new PairIntFloat()
            {
                chance = 0.1f,
                itemId = 1
            },
            new PairIntFloat()
            {
                chance = 0.1f,
                itemId = 1
            },
            new PairIntFloat()
            {
                chance = 0.1f,
                itemId = 1
            },
            new PairIntFloat()
            {
                chance = 0.1f,
                itemId = 1
            }
        };
        [Serializable]
        public class PairIntFloat
        {
            public int itemId;
            public float chance;
        }
    }
}
