/*
 * Declares the class GlobalConst in the Saga namespace, with no members.
 */
namespace Saga
{
    public class GlobalConst
    {
    }
}
