/*
 * Attaches a string id to a scene object so it can be referred to by that id.
 */
using UnityEngine;

namespace RenriLia.Miscellaneous.InteractiveTutorial
{
    public class InteractiveTutorialElement : MonoBehaviour
    {
        public string id;
    }

}
