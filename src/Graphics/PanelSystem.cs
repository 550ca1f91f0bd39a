/*
 * Keeps the open panels in registration order, with the latest one last. Opening an exclusive
 * panel pushes a list of the panels active at that moment and hides them. Closing an exclusive
 * panel pops the latest list and reactivates those still alive, so exclusive opens and closes must
 * nest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenriLia.Graphics
{
    /// <summary>
    /// Persistent singleton that keeps the stack of open panels. An exclusive panel hides the
    /// panels open under it; they come back when it closes.
    /// </summary>
    [DisallowMultipleComponent]
    public class PanelSystem : MonoBehaviour
    {
        public static PanelSystem instance;

        private readonly List<PanelControler> openPanels = new List<PanelControler>();
        private readonly Stack<List<PanelControler>> hiddenByExclusive = new Stack<List<PanelControler>>();

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        public void RegisterOpeningPanel(PanelControler panel, bool exclusive)
        {
            // Destroyed panels compare equal to null in Unity, so they are dropped before
            // activeInHierarchy is read on them.
            openPanels.RemoveAll(p => p == null);
            if (exclusive)
            {
                // Inactive panels are not pushed, so they stay off when the exclusive panel
                // closes.
                var hidden = openPanels.FindAll(p => p.gameObject.activeInHierarchy);
                hiddenByExclusive.Push(hidden);
                foreach (var p in hidden)
                    p.DisappearAndDisableExclusiveHide();
            }
            // Remove followed by Add moves a reopened panel to the end instead of listing it
            // twice.
            openPanels.Remove(panel);
            openPanels.Add(panel);
        }

        public void RegisterClosingLastPanel(PanelControler panel, bool exclusive)
        {
            openPanels.Remove(panel);
            if (exclusive && hiddenByExclusive.Count > 0)
            {
                foreach (var p in hiddenByExclusive.Pop())
                    if (p != null)
                        p.gameObject.SetActive(true);
            }
        }
    }
}
