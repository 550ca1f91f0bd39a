/*
 * Empty component; adding it to a GameObject adds no behaviour.
 */
using UnityEngine;

namespace RenriLia.Miscellaneous
{
    public class AdPositionPoint : MonoBehaviour
    {
        
    }
}
