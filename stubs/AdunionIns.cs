// Stand-in for the ad SDK: it shows no ads; each call prints one line saying what it would show or close.
using System;

public class AdunionIns
{
	public static readonly AdunionIns Instance = new AdunionIns();

	public void InitAdunionInsCs() => Console.WriteLine("ads: init");
	public void ShowBannerAdCs(int position) => Console.WriteLine("ads: show banner " + position);
	public void CloseBannerAdCs() => Console.WriteLine("ads: close banner");
	public void ShowFullScreenAdCs(string place) => Console.WriteLine("ads: show full-screen ad " + place);
	public void DestroyAdsCs() => Console.WriteLine("ads: destroy");
}
