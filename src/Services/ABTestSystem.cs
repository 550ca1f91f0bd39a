using UnityEngine;

namespace RenriLia.Services
{
    /// <summary>
    /// Persistent singleton that puts the player in one A/B test group at the first start and keeps
    /// it in PlayerPrefs, so local promos limited to a group show only to its members.
    /// </summary>
    [DisallowMultipleComponent]
    public class ABTestSystem : MonoBehaviour
    {
        public static ABTestSystem instance;

        [SerializeField] private string[] groups = { "A", "B" };

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                if (!PlayerPrefs.HasKey("ABTestGroup") && groups.Length > 0)
                    PlayerPrefs.SetString("ABTestGroup", groups[Random.Range(0, groups.Length)]);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        public bool UserInGroup(string group)
        {
            return PlayerPrefs.GetString("ABTestGroup") == group;
        }
    }
}
