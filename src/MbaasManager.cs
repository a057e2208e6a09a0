/*
 * Component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace Saga
{
  public class MbaasManager : MonoBehaviour
  {
  }
}
