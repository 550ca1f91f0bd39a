// Stand-in for the Unity engine: Animator and RuntimeAnimatorController (state only), written from the game's calls.
// The parameters the game sets are kept (by name hash) and returned; nothing is animated.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        static uint[] crcTable;

        public RuntimeAnimatorController runtimeAnimatorController;
        public float playbackTime;

        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly HashSet<int> triggers = new HashSet<int>();

        /// <summary>A fixed id for a parameter or state name: the CRC-32 of its UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            if (crcTable == null)
            {
                var table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        public void SetTrigger(int id)
        {
            triggers.Add(id);
        }

        public void ResetTrigger(int id)
        {
            triggers.Remove(id);
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public bool GetBool(int id)
        {
            bool value;
            return bools.TryGetValue(id, out value) && value;
        }

        public void SetFloat(int id, float value)
        {
            floats[id] = value;
        }
    }
}
