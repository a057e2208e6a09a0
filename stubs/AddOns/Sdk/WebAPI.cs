// Stand-in for the GHome sign-in SDK's WebAPI result codes (SDK not on this machine).

public static class WebAPI
{
	public const int CODE_SUCCEED = 0;

	/// <summary>
	/// Codes the SDK's initialize callback answers with when the stored account can not be used.
	/// </summary>
	public enum ErrorCode
	{
		ERROR_INIT_ACCOUNT_INVALID = 1,
		ERROR_INIT_ACCOUNT_NOT_LOGIN = 3,
		ERROR_INIT_SDO_ACCOUNT_INVALID = 4,
	}
}
