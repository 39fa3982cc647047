/// <summary>
/// Hears BxAds when an ad closes (or is skipped by frequency); add it with BxAds.AddListener.
/// </summary>
public interface IBXListener
{
   void onAdLoadClosed();

   void onAdWinClosed();

   void onAdLoseClosed();

   void onAdExitClosed();

   void onAdRewardedClosed();
}
