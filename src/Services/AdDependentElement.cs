using UnityEngine;

namespace RenriLia.Services
{
    /// <summary>
    /// Scene element that an AdsManager shows when a rewarded video may be offered and hides once
    /// the offer is gone.
    /// </summary>
    public class AdDependentElement : MonoBehaviour
    {
        public virtual void Enable()
        {
            gameObject.SetActive(true);
        }

        public virtual void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
