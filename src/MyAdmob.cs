/*
 * Creates a Google Mobile Ads banner at the top of the screen for the current platform's unit id
 * and loads it. The static flags report progress and are set by the event handlers. Each handler
 * does nothing unless `IsAdOK` passes, which requires `setBanner` to have run and the network
 * check in `MyWork` to pass.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class MyAdmob
{

    static BannerView bannerView;

	public static bool adLoadStart;
	public static bool adLoaded;
	public static bool adError;
    public static bool adClose;
    public static void setBanner(string android_id, string iphone_id)
    {
        // On platforms other than Android and iPhone, this placeholder id is used.
        string add = "unexpected_platform";
        // The unit id of the platform the game runs on.
        if (Application.platform == RuntimePlatform.Android) { add = android_id; }
        if (Application.platform == RuntimePlatform.IPhonePlayer) { add = iphone_id; }
        bannerView = new BannerView(add, AdSize.Banner, AdPosition.Top);
        // Create an empty ad request.
     AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);

		adLoadStart = true;
        bannerView.OnAdLoaded += (handler, eventArgs) =>
		{


		// Events that arrive while the network check fails leave the flags unchanged.
		if (!IsAdOK()) { return; }
	adLoaded = true;
        };
		//ネットにつながって管理タブにも入力されている場合でエラー
        bannerView.OnAdFailedToLoad += (handler, eventArgs) =>
        {
		if (!IsAdOK()) { return; }
                adError = true;
            // コントロール側でエラー通知のためのセットを行う

        };

        //ディスプレイがクローズされたら（閉じたボタンを押されたとき）
        bannerView.OnAdClosed += (handler, eventArgs) =>
        {
		if (!IsAdOK()) { return; }
            adClose = true;
        };
    }



	public static void Show(bool show)
	{
		// Calls made before `setBanner` do nothing.
		if (bannerView == null) { return; }

		if (show) {
			bannerView.Show ();
		} else {
			bannerView.Hide ();
		}
		

	}

		public static bool IsAdOK()
	{
		if (!adLoadStart) {return false; }
		if (!MyWork.isNetStatic()) { return false; }

        
        return true;
	}

}
