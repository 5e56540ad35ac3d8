// Stand-in for the Chartboost ad SDK (namespace ChartboostSDK): no ads are fetched or shown. A rewarded
// video that was cached plays at once when shown and reports its reward; interstitials open and close at once.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation Quests = new CBLocation("Quests");

		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		internal static HashSet<CBLocation> cachedRewardedVideos = new HashSet<CBLocation>();

		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void cacheRewardedVideo(CBLocation location)
		{
			cachedRewardedVideos.Add(location);
		}

		public static void cacheInterstitial(CBLocation location)
		{
		}

		public static void showInterstitial(CBLocation location)
		{
		}

		internal static void completeRewardedVideo(CBLocation location)
		{
			if (didCompleteRewardedVideo != null)
				didCompleteRewardedVideo(location, 1); // one reward a video
		}
	}

	public static class CBExternal
	{
		public static bool hasRewardedVideo(CBLocation location)
		{
			return Chartboost.cachedRewardedVideos.Contains(location);
		}

		// A cached video is watched to the end at once and used up; without one nothing shows.
		public static void showRewardedVideo(CBLocation location)
		{
			if (!Chartboost.cachedRewardedVideos.Remove(location))
				return;
			Chartboost.completeRewardedVideo(location);
		}
	}
}
