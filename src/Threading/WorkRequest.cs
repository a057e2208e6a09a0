/*
 * A unit of work that a worker thread runs by calling Execute.
 */
namespace Saga.Threading
{
	public abstract class WorkRequest
	{
		public abstract void Execute();
	}
}
