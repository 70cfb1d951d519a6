/*
 * Wraps the Android activity for carrier SMS billing. The constructor fetches
 * UnityPlayer.currentActivity, and each method calls a Java method on it chosen by the provider
 * given at construction. TryPayment records the item in PayContext and passes the handler and
 * method names along, and returns early while PayInProgress is set, a flag GameInfo clears on a
 * result. Flag and music queries are answered only for ChinaMobile and fall back to defaults
 * otherwise.
 */
using UnityEngine;

public class SMSManager
{
	AndroidJavaObject Activity;
	SMSProvider Provider;
	string HandlerName, MethodName;
	public SSaleItem PayContext;
	bool bPayInProgress = false; // 결제창 호출 중이면 결제창이 끝날 때까지 새로 결제창을 띄우지 않음
	bool bQuitting = false;
	
	public bool PayInProgress {
		get { return bPayInProgress; }
		set { bPayInProgress = value; }
	}
	
	// 통신사 종류에 따라 HanderName, MethodName 변경
	public SMSManager(SMSProvider provider, string handlerName, string methodName = "")
	{
		Provider = provider;
		HandlerName = handlerName;
		MethodName = methodName;

		// The temporary class handle is disposed, and only the activity object is kept.
		using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			 Activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}

		switch(Provider)
		{
		    case SMSProvider.ChinaTelecom:
			   // Only ChinaTelecom gets plugin initialisation, given the provider number and
			   // handler name.
			   Activity.Call("InitPlugin", (int)Provider, HandlerName);
			   break;
			default:			
			   break;
		}
	}
	
	public string GetActivityName()
	{
		return Activity.Call<string>("getActivityName");
	}
	public void QuitApplication()
	{
		// Blocks reentry while the quit call runs, and fetches the activity again if it was never
		// obtained.
		if(!bQuitting)
		{
		    bQuitting = true;
		    if(Activity == null) 
		    {
			    using(AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			    {
				     Activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			    }
		    }
		    
		    if(Activity != null)
			  Activity.Call("QuitApplication");
			  
			bQuitting = false; 
		}
	}
	
	public void ViewMoreGames()
	{
		// ChinaTelecom opens a web page, ChinaMobile defers to the activity, and other providers
		// do nothing.
		switch(Provider) {
		case SMSProvider.ChinaTelecom:
			Application.OpenURL("http://wapgame.189.cn/hd/yx?CAF=YOUR_CHANNEL_ID");
			break;
			
		case SMSProvider.ChinaMobile:
			if(Activity != null)
				Activity.Call("ViewMoreGames");
			break;
		}		
	}

	public void SetActivateFlag(string payCode, bool bFlag)
	{
	    switch(Provider) 
	    {
		    case SMSProvider.ChinaMobile:
			    if(Activity != null)
				    Activity.Call("SetActivateFlag", payCode, bFlag);
			    break;
		}		
	}
	
	public bool GetActivateFlag(string payCode)
	{
	    switch(Provider) 
	    {
		    case SMSProvider.ChinaMobile:
			    if(Activity != null)
				    return Activity.Call<bool>("GetActivateFlag", payCode);
			    break;
	    }		
	    // Other providers, or a missing activity, report not activated.
	    return false;
	}
	
	public bool IsMusicEnabled()
	{
	    switch(Provider) {
		    case SMSProvider.ChinaMobile:
			    if(Activity != null)
				    return Activity.Call<bool>("IsMusicEnabled");
			    break;
		}		
		// Defaults to true so music stays on where the provider cannot be asked.
		return true;
	}

	public void TryPayment(string payName, string payCode, string payMsg, string okMsg, bool bIsRepeat, string usrData)
	{
		// This string-based overload acts only for ChinaTelecom.
		if(Activity == null || bPayInProgress) return;

		switch(Provider) {
		case SMSProvider.ChinaTelecom:
			Activity.Call("CTPayment", payName, payCode, payMsg, okMsg, bIsRepeat, usrData);
			break;
		}		
	}
	
	public void TryPayment(SSaleItem payContext, bool bUseSms = false, bool bIsRepeat = false)
	{
		if(Activity == null || bPayInProgress) return;
		
		switch(Provider) {
		case SMSProvider.ChinaMobile:
		    PayContext = payContext;
		    // ChinaMobile receives only the last three characters of the pay code; ChinaUnicom
		    // receives the full code, name and cash.
		    string paycode = payContext.sPayCode.Substring(payContext.sPayCode.Length - 3);
			Activity.Call("CMPayment", paycode, bUseSms, bIsRepeat, HandlerName, MethodName);
			break;
		case SMSProvider.ChinaUnicom:
		    PayContext = payContext;
			Activity.Call("CUPayment", payContext.sPayCode, payContext.sName, payContext.iCash.ToString(), HandlerName, MethodName);
			break;
		}		
	}
}
