// Stand-in for the ad service (not rebuilt): it keeps the state of the banner and the
// interstitial as the game drives them, and never has an ad to show.
public class ChartboostMain
{
	static readonly ChartboostMain instance = new ChartboostMain();
	public static ChartboostMain GetInstance() => instance;

	/// <summary>0 none requested, 2 the request failed (there is no ad service here).</summary>
	public int banner_stat;
	public bool banner_shown;

	public void RequestBanner(int kind) => banner_stat = 2;
	public void ShowBanner() => banner_shown = true;
	public void HideBanner() => banner_shown = false;
	public void RequestInterstitial() { }
	public void ShowInterstitial() { }
	public void ShowReqInterstitial() { }
	public void cb_cache_interstitial() { }
	public void cb_show_interstitial() { }
	/// <summary>No ad ever loads, and no interstitial is ever showing (state 1).</summary>
	public int get_ad_banner_stat() => banner_stat;
	public int get_ad_interstitial_stat() => 0;
	public int get_cb_interstitial_stat() => 0;
}
