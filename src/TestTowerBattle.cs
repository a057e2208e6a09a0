namespace Saga
{
	/// <summary>
	/// The parties of the tower test battle, kept as the test battle keeps them.
	/// </summary>
	public class TestTowerBattle : TestBattle
	{
	}
}
