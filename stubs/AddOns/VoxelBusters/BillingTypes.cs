// Stand-in for VoxelBusters Native Plugins' billing types (plugin not on this machine).
namespace VoxelBusters.NativePlugins
{
	public enum eBillingTransactionState
	{
		PURCHASED,
		FAILED,
	}

	public class BillingProduct
	{
		public string ProductIdentifier { get; set; }

		public override string ToString()
		{
			return string.Format("[BillingProduct: ProductIdentifier={0}]", ProductIdentifier);
		}
	}

	public class BillingTransaction
	{
		public string ProductIdentifier { get; set; }
		public eBillingTransactionState TransactionState { get; set; }
		public string Error { get; set; }

		public override string ToString()
		{
			return string.Format("[BillingTransaction: ProductIdentifier={0}, TransactionState={1}, Error={2}]", ProductIdentifier, TransactionState, Error);
		}
	}
}
