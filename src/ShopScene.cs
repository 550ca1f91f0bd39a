/*
 * Builds the shop list from settings at start, skipping packs that contain a bonus reward while
 * bonuses are not opened, then scrolls to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ShopScene : MonoBehaviour
{

    [SerializeField] private ShopSettings settings;

    [SerializeField] private GameObject simplePackPrefab;
    [SerializeField] private GameObject promoPackPrefab;
    [SerializeField] private Transform placeForPacks;

    [SerializeField] private ScrollRect scrollView;



    void Start()
    {
        // Walking backwards and moving each pack to first sibling keeps settings order: with A, B,
        // C, C is placed, then B before it, then A.
        for (var i = settings.packsSettings.Length - 1; i >= 0; i--)
        {
            var packSettings = settings.packsSettings[i];
            if (!RenriLia.Miscellaneous.FeatureManager.instance.BonusesAreOpened())
            {
                if (packSettings.content.FirstOrDefault(e => e.rewardType == RenriLia.Game.RewardType.Bonus) != null)
                    continue;
            }

            var prefab = packSettings.type == ShopPackType.Simple ? simplePackPrefab : promoPackPrefab;

            var pack = Instantiate(prefab, placeForPacks, false);
            pack.GetComponent<ShopPackPrefab>().Initialize(packSettings);
            pack.transform.SetAsFirstSibling();
        }

        // A value of 1 is the top of the scroll view.
        scrollView.verticalNormalizedPosition = 1;
    }
}
