// Stand-in for the carrier billing plugin's Android activity, which the game calls through
// UnityPlayer.currentActivity. No payment is ever made: CMPayment and CUPayment answer unpaid,
// "code|3", one frame later by SendMessage to the handler object and method that the call names,
// and print what they answer. Only a test's own code may set bAnswerPaid to make it answer paid.
// The activation flags live as long as the run; QuitApplication answers by sending ExitProgram to
// "GameInfo", and ViewMoreGames prints what would open.
using System.Collections.Generic;
using UnityEngine;

public class CarrierActivity : AndroidJavaObject
{
	public static CarrierActivity Current = new CarrierActivity();

	/// <summary>For tests only: answer payments as paid.</summary>
	public static bool bAnswerPaid;

	Dictionary<string, bool> activateFlags = new Dictionary<string, bool>();

	/// <summary>A new device for a new run.</summary>
	public static void Reset()
	{
		Current = new CarrierActivity();
		bAnswerPaid = false;
	}

	public override void Call(string methodName, params object[] args)
	{
		switch (methodName)
		{
		case "SetActivateFlag":
			activateFlags[(string)args[0]] = (bool)args[1];
			break;
		case "CMPayment":
			Answer((string)args[0], (string)args[3], (string)args[4]);
			break;
		case "CUPayment":
			Answer((string)args[0], (string)args[3], (string)args[4]);
			break;
		case "ViewMoreGames":
			Player.Log.WriteLine("ViewMoreGames: the carrier's page of more games would open");
			break;
		case "QuitApplication":
			Player.Later(() => GameObject.Find("GameInfo").SendMessage("ExitProgram", string.Empty));
			break;
		default:
			base.Call(methodName, args);
			break;
		}
	}

	public override ReturnType Call<ReturnType>(string methodName, params object[] args)
	{
		switch (methodName)
		{
		case "GetActivateFlag":
			bool bFlag;
			activateFlags.TryGetValue((string)args[0], out bFlag);
			return (ReturnType)(object)bFlag;
		case "IsMusicEnabled":
			return (ReturnType)(object)true;
		default:
			return base.Call<ReturnType>(methodName, args);
		}
	}

	void Answer(string code, string handlerName, string methodName)
	{
		string result = code + "|" + (bAnswerPaid ? "1" : "3");
		Player.Log.WriteLine("Payment " + code + ": the carrier answers " + (bAnswerPaid ? "paid" : "unpaid"));
		Player.Later(() => GameObject.Find(handlerName).SendMessage(methodName, result));
	}
}
