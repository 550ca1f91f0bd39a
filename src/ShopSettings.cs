/*
 * Declares the serializable description of a shop pack and an editor asset holding the list of
 * packs; both only store data.
 */
using UnityEngine;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.DailyReward;

[System.Serializable]
public class ShopPackSetting
{
    public string titleLocID;
    public string descriptionLocID;
    public string productId;
    public ShopPackType type;
    public Sprite illustration;
    public DailyReward[] content;
}

[CreateAssetMenu(menuName = "Game Settings/Shop Settings")]
public class ShopSettings : ScriptableObject
{
    public ShopPackSetting[] packsSettings;
}
