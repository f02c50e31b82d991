using UnityEngine;

public class RateMePopup : MonoBehaviour
{
	public delegate void OnComplete( bool yesClicked );
	RateMePopup.OnComplete callback;

	void Start()
	{
		this.gameObject.SetActive(false);
	}

	public void OpenRateMePopup( RateMePopup.OnComplete onComplete )
	{
		this.callback = onComplete;
		this.gameObject.SetActive(true);
	}

	public void YesClicked()
	{
		OpenRateMeUrl();
		this.gameObject.SetActive(false);
		if(this.callback != null)
			this.callback( true );
	}

	public void NoClicked()
	{
		this.gameObject.SetActive(false);
		if(this.callback != null)
			this.callback( false );
	}

	public static void OpenRateMeUrl()
	{
		#if UNITY_IPHONE
		EtceteraBinding.openURL( "itms-apps://itunes.apple.com/app/" + "APP_STORE_ID" + "?at=" + "AFFILIATE_TOKEN" + "&mt=8&action=write-review" );
		#elif UNITY_ANDROID
		EtceteraBinding.openURL( "market://details?id=" + "com.example.game" + "&referrer=" + "utm_source%3Dinternal_rateme" );
		#endif
	}
}
