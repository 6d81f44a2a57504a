// Stand-in for the ad service: no ad is shown and nothing is paid; each call prints one line.
using System;

public class Myads
{
	public static Myads instance = new Myads();
	
	public void ShowInterstitial()
	{
		Console.WriteLine("ad: interstitial");
	}
	
	public void ShowRewardBasedVideo()
	{
		Console.WriteLine("ad: reward video");
	}
}
