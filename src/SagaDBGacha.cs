namespace SagaDB.Gacha
{
	/// <summary>
	/// What a gacha appeal shows, as the server's appeal_type values: a character model or an
	/// equipment icon (the content type values).
	/// </summary>
	public enum AppealContentTypes
	{
		CHARACTER = Saga.CommonConst.CONTENT_TYPE_CHARACTER,
		EQUIPMENT = Saga.CommonConst.CONTENT_TYPE_EQUIPMENT,
	}

	/// <summary>
	/// The gacha's speech balloon, as the server's balloon_type values; any other value picks the
	/// text "balloon_&lt;type&gt;".
	/// </summary>
	public enum BalloonType
	{
		NOT_DISPLAY = 0,
	}
}
