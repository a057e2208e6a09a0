namespace Master
{
	/// <summary>
	/// The kinds of content a gacha result or reward carries, with the server's content_type
	/// values.
	/// </summary>
	public enum ContentType
	{
		ITEM = Saga.CommonConst.CONTENT_TYPE_ITEM,
		CHARACTERS = Saga.CommonConst.CONTENT_TYPE_CHARACTER,
		EQUIPMENT = Saga.CommonConst.CONTENT_TYPE_EQUIPMENT,
	}
}
