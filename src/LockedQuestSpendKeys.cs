namespace Saga
{
	/// <summary>
	/// The keys a locked quest takes to enter: how many of the key item KeyId, and how many super
	/// keys make up for the keys that are lacking.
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
