/*
 * Holds one mark effect entry: its type, prefab, on flag and starting pool size.
 */
using System;
using UnityEngine;

namespace RenriLia.Data
{
    [Serializable]
    public class MarkEffectSetting
    {
        public string name;
        public MarkEffectType type;
        public GameObject prefab;
        public bool enabled = true;
        public int startPoolCount = 1;
    }
}
