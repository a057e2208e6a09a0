namespace Saga
{
	/// <summary>
	/// The keys a locked quest run will spend: the quest's own key, and super keys standing in
	/// for missing ones.
	/// </summary>
	public class LockedQuestSpendKeys
	{
		public int KeyId { get; private set; }

		public int KeyAmount { get; private set; }

		public int SuperKeyAmount { get; private set; }

		public void SetSpendKeys(int _keyId, int _keyAmount, int _superKeyAmount)
		{
			KeyId = _keyId;
			KeyAmount = _keyAmount;
			SuperKeyAmount = _superKeyAmount;
		}
	}
}
