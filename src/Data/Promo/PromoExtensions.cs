/*
 * Turns the compact promo content string, items joined by '+' such as "100gf+10bb", into
 * DailyReward entries, and picks a preview image index from the same string. Both local and remote
 * promo settings build their Content through GetContentFromShortDescription.
 */
using System.Collections.Generic;
using System.Linq;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;

namespace RenriLia.Data.Promo
{
    public static class PromoExtensions
    {
        /// <summary>
        /// Each item is matched against the suffixes in the order of the branches, and the first
        /// match wins. Items that match none are skipped, so an empty string yields an empty list.
        /// The number left after removing the suffix goes through int.Parse, which throws on extra
        /// characters. For example, "100gf+10bb" gives 100 Goldfish and 10 Bomb bonuses.
        /// </summary>
        static public List<DailyReward> GetContentFromShortDescription(this string shortContentString)
        {
            List<DailyReward> content = new List<DailyReward>();
            var shortContent = shortContentString.Split('+');
            foreach (var shortContentItem in shortContent)
            {
                if (shortContentItem.Contains("gf"))
                {
                    int number = int.Parse(shortContentItem.Replace("gf", string.Empty));
                    content.Add(new DailyReward(number, RewardType.Goldfish, BonusRewardType.None, SuperCatType.None));
                }
                else if (shortContentItem.Contains("bb")) //если в строке встречается "bonus"
                {
                    int number = int.Parse(shortContentItem.Replace("bb", string.Empty));
                    content.Add(new DailyReward(number, RewardType.Bonus, BonusRewardType.Bomb, SuperCatType.None));
                }
                else if (shortContentItem.Contains("bca")) //если в строке встречается "RenriLia"
                {
                    int number = int.Parse(shortContentItem.Replace("bca", string.Empty));
                    content.Add(new DailyReward(number, RewardType.Bonus, BonusRewardType.RenriLia, SuperCatType.None));
                }
                else if (shortContentItem.Contains("bp")) //если в строке встречается "Paw"
                {
                    int number = int.Parse(shortContentItem.Replace("bp", string.Empty));
                    content.Add(new DailyReward(number, RewardType.Bonus, BonusRewardType.Paw, SuperCatType.None));
                }
                else if (shortContentItem.Contains("fr")) //если в строке встречается "fridge"
                {
                    int number = int.Parse(shortContentItem.Replace("fr", string.Empty));
                    content.Add(new DailyReward(number, RewardType.Fridge, BonusRewardType.None, SuperCatType.None));
                }
                else if (shortContentItem.Contains("il")) //если в строке встречается "infinite lifes"
                {
                    int number = int.Parse(shortContentItem.Replace("il", string.Empty));
                    content.Add(new DailyReward(number, RewardType.InfiniteLifes, BonusRewardType.None, SuperCatType.None));
                }
                else if (shortContentItem.Contains("rl")) // если в строке встречается "restore lifes"
                {
                    int number = int.Parse(shortContentItem.Replace("rl", string.Empty));
                    content.Add(new DailyReward(number, RewardType.RestoreLifes, BonusRewardType.None, SuperCatType.None));
                }
                else if (shortContentItem.Contains("sc")) // если в строке встречается "super cat"
                {
                    int number = int.Parse(shortContentItem.Replace("sc", string.Empty));
                    // For super cats the number selects the SuperCatType and the count is always
                    // 1, so "3sc" is one card of SuperCatType 3.
                    content.Add(new DailyReward(1, RewardType.SuperCatCard, BonusRewardType.None, (SuperCatType)number));
                }
            }
            return content;
        }

        /// <summary>
        /// Only the presence of each suffix anywhere in the string matters, not amounts or order.
        /// For example, "100gf+10bb+10bp" has goldfish, bombs and paws but no fridge or RenriLias,
        /// and returns 11.
        /// </summary>
        static public int GetExampleImageIndex(this string shortContentString)
        {
            bool gCoins = shortContentString.Contains("gf");
            bool fridge = shortContentString.Contains("fr");
            bool bombs = shortContentString.Contains("bb");
            bool RenriLias = shortContentString.Contains("bca");
            bool paws = shortContentString.Contains("bp");
            bool infinityLife = shortContentString.Contains("il");
            bool restoreLife = shortContentString.Contains("rl");
            bool superCat = shortContentString.Contains("sc");

            // Strings with goldfish map to 8 to 16, or to 0 when no bonus or fridge item is found.
            // A fridge takes priority in both groups.
            if (gCoins)
            {
                if (fridge)
                {
                    return 16;
                }
                else if (bombs && RenriLias && paws)
                {
                    return 14;
                }
                else if (RenriLias && paws)
                {
                    return 13;
                }
                else if (RenriLias && bombs)
                {
                    return 12;
                }
                else if (paws && bombs)
                {
                    return 11;
                }
                else if (bombs)
                {
                    return 10;
                }
                else if (RenriLias)
                {
                    return 9;
                }
                else if (paws)
                {
                    return 8;
                }
                else
                {
                    return 0;
                }
            }
            else if (fridge)
            {
                return 15;
            }
            else if (bombs && RenriLias && paws)
            {
                return 7;
            }
            else if (RenriLias && paws)
            {
                return 6;
            }
            else if (RenriLias && bombs)
            {
                return 5;
            }
            else if (paws && bombs)
            {
                return 4;
            }
            else if (bombs)
            {
                return 3;
            }
            else if (RenriLias)
            {
                return 2;
            }
            else if (paws)
            {
                return 1;
            }

            else if (restoreLife)
            {
                return 17;
            }

            else if (infinityLife)
            {
                return 18;
            }

            else if (superCat)
            {
                return 19;
            }

            else
            {
                return -1;
            }

        }
    }
}
