/*
 * Declares an empty MonoBehaviour named UIGemShop with no members.
 */
using UnityEngine;

namespace Saga
{
	public class UIGemShop : MonoBehaviour{}
}
