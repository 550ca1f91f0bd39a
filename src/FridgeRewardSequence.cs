/*
 * Plays the fridge-opening reward reveal and pays out its rewards. FridgeRewardPanel.Initialize
 * stores the take callback, shows the panel, hides the take button and starts a coroutine. The
 * coroutine plays the open sound and shows the fridge 0.3 s later. After another 1.92 s it shows
 * the take button, stores the rewards and fills six slots through FridgeRewardImage. OnTakeButton
 * then runs the callback, grants the stored rewards and clears the slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Graphics.RewardVisualization;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Sounds;
using RenriLia.Game;
using RenriLia.Miscellaneous.SuperCats;

public class FridgeRewardImage : MonoBehaviour
{
    [SerializeField]Image image;
    [SerializeField]Text textCount;

    [SerializeField]SuperCatCardObject superCatCardObject;
    /// <summary>
    /// Ordinary rewards get their sprite from the visualization system, with the tint reset to
    /// white; super cat cards show the card object instead and leave the image untouched. The count
    /// text is set in both cases.
    /// </summary>
    public void Initialize(DailyReward reward, int count)
    {
        if (reward.rewardType != RewardType.SuperCatCard)
        {
            image.sprite=RewardVisualizationSystem.instance.GetSpriteForReward(reward.GetVisualType());
            image.color=Color.white;
        }
        else
        {
            superCatCardObject.Initialize(reward.superCatType, false, null);
            superCatCardObject.gameObject.SetActive(true);
        }

        textCount.text = count.ToString();
    }
}

public class FridgeRewardPanel : MonoBehaviour
{
    [SerializeField]GameObject rewardImagePrefab;
    [SerializeField]Transform placeForRewards;
    [SerializeField]GameObject fridge;
    [SerializeField]GameObject takeButton;

    DailyReward[] currentRewards;

    Action onTakeAction;
    public void Initialize(DailyReward[] rewards, Action onTakeAction = null)
    {
        this.onTakeAction = onTakeAction;
        gameObject.SetActive(true);
        takeButton.SetActive(false);
        StartCoroutine(InitializeCoroutine(rewards));
    }

    IEnumerator InitializeCoroutine(DailyReward[] rewards)
    {
        SoundSystem.instance.PlaySoundUnscaled(Sound.FridgeOpen);
        yield return new WaitForSeconds(0.3f);
        fridge.SetActive(true);
        yield return new WaitForSeconds(1.92f);
        takeButton.SetActive(true);
        // The rewards are stored only here, about 2.2 s after Initialize, in the same step that
        // shows the take button.
        currentRewards=rewards;
        // Six slots are always created. Slots past the reward count stay as the prefab made them,
        // and rewards past the sixth get no slot but are still granted on take.
        for (int i = 0; i < 6; i++)
        {
            GameObject slot=Instantiate(rewardImagePrefab, placeForRewards, false);
            FridgeRewardImage fridgeRew=slot.GetComponent<FridgeRewardImage>();

            if (i < currentRewards.Length)
            {
                fridgeRew.Initialize(currentRewards[i], currentRewards[i].count);
            }
        }
        yield return new WaitForSeconds(0.77f);
        fridge.SetActive(false);
    }

    public void OnTakeButton()
    {
        if (onTakeAction != null)
            onTakeAction.Invoke();
        DailyRewardGiver.GiveRewards(currentRewards, true);
        // Counts down from childCount, so the indices stay valid. Each slot is destroyed one
        // second later, which leaves the take moment visible.
        for (int i = placeForRewards.childCount; i-- > 0;)
        {
            Destroy(placeForRewards.GetChild(i).gameObject, 1);
        }
    }
}
