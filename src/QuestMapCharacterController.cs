namespace Saga
{
	public class QuestMapCharacterController
	{
	}
}
