/*
 * Keeps a bonus-city campaign window in PlayerPrefs and builds its reward content from remote
 * config. Start and expiry are stored as strings in DateFormat, whose zzz offset lets
 * DateTime.Parse read them back as the same moment. GetFromRemote, or CalculateDateTime with
 * preset values, creates the window on first run and moves it on after expiry or once
 * BonusCityIsFinished is 1. AllConditionsIsTrue then reads the stored window back to decide
 * whether the campaign is live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenriLia.Data;
using RenriLia.Data.Promo;
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;
using UnityEngine.UI;
using Firebase.RemoteConfig;

namespace RenriLia.Services
{
	public class PromoCity 
	{
		public readonly string DateFormat = "yyyy/MM/dd HH:mm:ss zzz";

		public DateTime StartDateTime { get; set; }
		public int Duration { get; set; }
		public int Periodicity { get; set; }
		public DateTime NowDateTime { get; set; }

		public string ShortContentString { get; set; }
		public List<DailyReward> Content { get; set; }

		public string StoryLineString;
		public List<int> StoryLineArray;

		/// <summary>
		/// Reads the window from PlayerPrefs rather than from StartDateTime, so GetFromRemote or
		/// CalculateDateTime must have stored both keys before this is read.
		/// </summary>
		public bool AllConditionsIsTrue 
		{
			get {
				DateTime startDateTime = DateTime.Parse(PlayerPrefs.GetString("bonusCityStartDateTime"));
				DateTime expireDate = DateTime.Parse(PlayerPrefs.GetString("bonusCityExpireDate"));
				DateTime nowTime = DateTime.Now;
				
				return Content != null && StoryLineString != string.Empty && startDateTime < nowTime && expireDate > nowTime;
			}
		}

		/// <summary>
		/// Each call shifts the window by at most one Periodicity step. With a stored start on day
		/// 1, Duration 15 and Periodicity 2, expiry is day 16; after it passes, the start becomes
		/// day 3 and expiry day 18.
		/// </summary>
		public void GetFromRemote()
		{
			Duration = (int)FirebaseRemoteConfig.GetValue("bonusCity_duration").LongValue;
			Periodicity = (int)FirebaseRemoteConfig.GetValue("bonusCity_periodicity").LongValue;

			if (!PlayerPrefs.HasKey("bonusCityStartDateTime")) 
			{
				StartDateTime = DateTime.Parse(FirebaseRemoteConfig.GetValue("bonusCity_start_dateTime").StringValue);
				PlayerPrefs.SetString("bonusCityStartDateTime", StartDateTime.ToString(DateFormat));
				PlayerPrefs.SetString("bonusCityExpireDate", StartDateTime.AddDays(Duration).ToString(DateFormat));
			}
			else
			{
				if (DateTime.Parse(PlayerPrefs.GetString("bonusCityExpireDate", DateTime.MinValue.ToString(DateFormat))) <= DateTime.Now || 
					PlayerPrefs.GetInt("BonusCityIsFinished", 0) == 1) 
				{
					StartDateTime = DateTime.Parse(PlayerPrefs.GetString("bonusCityStartDateTime")).AddDays(Periodicity);
					PlayerPrefs.SetString("bonusCityStartDateTime", StartDateTime.ToString(DateFormat));
					PlayerPrefs.SetString("bonusCityExpireDate", StartDateTime.AddDays(Duration).ToString(DateFormat));
				}
			}

			ShortContentString = FirebaseRemoteConfig.GetValue("bonusCity_content").StringValue;
			CalculateContent();
			CalculateStoryLine();
			StoryLineString = FirebaseRemoteConfig.GetValue("bonusCity_storyLineString").StringValue;
		}

		public void CalculateContent()
		{
			Content = PromoExtensions.GetContentFromShortDescription(ShortContentString);
		}

		public void CalculateStoryLine()
		{
			if(!string.IsNullOrEmpty(StoryLineString)) {
				GetStoryLineArray(StoryLineString);
			}
		}

		/// <summary>
		/// Splits on '+' and parses each piece with int.Parse, so "3+1+2" gives [3, 1, 2] and any
		/// non-numeric piece throws FormatException.
		/// </summary>
		public List<int> GetStoryLineArray(string storyLineString)
		{
			var storyLineArrayString = storyLineString.Split('+');

			return storyLineArrayString.Length > 0 ? storyLineArrayString.Select(int.Parse).ToList() : new List<int>();
		}

		public void CalculateDateTime()
		{
			if (!PlayerPrefs.HasKey("bonusCityStartDateTime"))
			{
				PlayerPrefs.SetString("bonusCityStartDateTime", StartDateTime.ToString(DateFormat));
				PlayerPrefs.SetString("bonusCityExpireDate", StartDateTime.AddDays(Duration).ToString(DateFormat));
			}
			else
			{
				if (DateTime.Parse(PlayerPrefs.GetString("bonusCityExpireDate", DateTime.MinValue.ToString("yyyy/MM/dd HH:mm:ss zzz"))) <= DateTime.Now || 
					PlayerPrefs.GetInt("BonusCityIsFinished", 0) == 1) 
				{
					// Unlike GetFromRemote, the new start is counted from NowDateTime, not from
					// the stored start.
					StartDateTime = NowDateTime.AddDays(Periodicity);
					PlayerPrefs.SetString("bonusCityStartDateTime", StartDateTime.ToString(DateFormat));
					PlayerPrefs.SetString("bonusCityExpireDate", StartDateTime.AddDays(Duration).ToString("yyyy/MM/dd HH:mm:ss zzz"));
				}
			}
		}

		/// <summary>
		/// Stores the time that CalculateDateTime counts a renewed window from.
		/// </summary>
		public void SetDateTime(DateTime dateTime)
		{
			NowDateTime = dateTime;
		}
	}
}
