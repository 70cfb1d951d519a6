/// <summary>
/// Result of an SMS payment attempt.
/// </summary>
public enum SMSResult
{
	Succeeded,
	Failed,
	/// <summary>
	/// 유저가 구매 취소시 
	/// </summary>
	Canceled,
};

/// <summary>
/// SMS 결제 결과 전달 구조체
/// </summary>
public struct SMSReturn
{
	/// <summary>
	/// 결제 수단
	/// </summary>
	public string PayName;
	
	/// <summary>
	/// 구매 결과
	/// </summary>
	public SMSResult Result;
	
	#region 실패 결과에만 사용하는 변수들 요 밑의 것들
	/// <summary>
	/// 결제 수단에서 보내주는 에러코드 
	/// </summary>
	public int Error;
	
	/// <summary>
	/// 원본 결제 코드 (실제 결제 코드가 사용됨)
	/// </summary>
	public string UsrData;
	
	#endregion
}

/// <summary>
/// SMS 제공 통신사
/// </summary>
public enum SMSProvider
{
	/// <summary>
	/// None marks that no carrier is set, and is the default value of the enum.
	/// </summary>
	None,
	ChinaTelecom,
	ChinaUnicom,
	ChinaMobile,
};
