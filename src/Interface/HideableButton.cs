/*
 * Greys out a button and its child graphics when it is disabled, and restores them when it is
 * enabled again. Child images, except those tagged IgnoringHide, plus texts and outlines are
 * gathered lazily on first use. Disinteract saves their colors, halves their RGB values, turns
 * outlines off and shows an optional blocker button. Interact writes the saved colors back, turns
 * outlines on and hides the blocker. With ignoreInteractableButton set, the disinteracted flag
 * tracks the state alongside Button.interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class HideableButton : MonoBehaviour
    {
        /// <summary>
        /// Stays unassigned until the first lookup and serves as the marker that the child elements
        /// have been gathered.
        /// </summary>
        protected Button selfButton;
        private Image[] childImages;
        private Text[] childTexts;
        private Outline[] outlines;
        [SerializeField] private Button blockedButton;

        [SerializeField] private bool ignoreInteractableButton;

        private bool disinteracted;

        private Color[] oldImageColors = new Color[0];
        private Color[] oldTextColors = new Color[0];

        public Button GetButtonComponent() => selfButton;

        private void FindChidrenColorElements()
        {
            // ReferenceEquals bypasses Unity's overloaded null check. The search therefore runs
            // only while the field has never been assigned, not after the Button is destroyed.
            if (ReferenceEquals(selfButton, null))
            {
                selfButton = GetComponent<Button>();
                // Passing true includes inactive children, so hidden parts are greyed and restored
                // too.
                var imagesList = new System.Collections.Generic.List<Image>(GetComponentsInChildren<Image>(true));
                var onlyNeedHideImagesList = new System.Collections.Generic.List<Image>();
                foreach (var image in imagesList)
                {
                    if (!image.CompareTag("IgnoringHide"))
                    {
                        onlyNeedHideImagesList.Add(image);
                    }
                }
                childImages = onlyNeedHideImagesList.ToArray();
                childTexts = GetComponentsInChildren<Text>(true);
                outlines = GetComponentsInChildren<Outline>(true);
            }
        }

        /// <summary>
        /// Example: (1, 0.8, 0.4, 1) becomes (0.5, 0.4, 0.2, 1). Alpha is kept, and the Vector4
        /// converts implicitly to Color.
        /// </summary>
        private Vector4 GrayColor(Color inColor)
        {
            return new Vector4(inColor.r * 0.5f, inColor.g * 0.5f, inColor.b * 0.5f, inColor.a);
        }

        public virtual void Disinteract()
        {
            FindChidrenColorElements();
            // Proceeds if the button is interactable, or if ignoreInteractableButton is set and
            // this component has not already greyed it. Without this guard, a second call would
            // save the already-grey colors and halve them again.
            if (selfButton.interactable==true||(ignoreInteractableButton == true && disinteracted == false))
            {
                selfButton.interactable = false;
                disinteracted = true;

                // The saved arrays are reallocated on each greying to match the current child
                // counts.
                oldImageColors = new Color[childImages.Length];
                oldTextColors = new Color[childTexts.Length];

                for (int i = 0; i < childImages.Length; i++)
                {
                    oldImageColors[i] = childImages[i].color;
                    childImages[i].color = GrayColor(childImages[i].color);
                }
                for (int i = 0; i < childTexts.Length; i++)
                {
                    oldTextColors[i] = childTexts[i].color;
                    childTexts[i].color = GrayColor(childTexts[i].color);
                }
                for (int i = 0; i < outlines.Length; i++)
                {
                    outlines[i].enabled = false;
                }

                if (blockedButton != null)
                {
                    blockedButton.gameObject.SetActive(true);
                }
            }
        }

        public virtual void Interact()
        {
            FindChidrenColorElements();
            // Mirrors the Disinteract guard, so restoring happens only from a greyed or
            // non-interactable state.
            if (selfButton.interactable==false||(ignoreInteractableButton == true && disinteracted == true))
            {
                selfButton.interactable = true;
                disinteracted = false;

                // The loops run over the saved arrays, which start empty. An Interact before any
                // Disinteract therefore only re-enables the button and its outlines.
                for (int i = 0; i < oldImageColors.Length; i++)
                {
                    childImages[i].color = oldImageColors[i];
                }
                for (int i = 0; i < oldTextColors.Length; i++)
                {
                    childTexts[i].color = oldTextColors[i];
                }
                for (int i = 0; i < outlines.Length; i++)
                {
                    outlines[i].enabled = true;
                }
                if (blockedButton != null)
                {
                    blockedButton.gameObject.SetActive(false);
                }
            }
        }

        public virtual void SetInteractive(bool value)
        {
            if (value) Interact(); else Disinteract();
        }

        /// <summary>
        /// Gathering is also lazy, so a derived Awake that skips the base call still gets the
        /// elements on its first Interact or Disinteract.
        /// </summary>
        protected virtual void Awake()
        {
            FindChidrenColorElements();
        }
    }
}
