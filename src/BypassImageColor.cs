/*
 * Writes color to image every frame, overriding any other change to that color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
  public class BypassImageColor : MonoBehaviour
  {
    public Image image;
    public UnityEngine.Color color = UnityEngine.Color.white;

    private void Update()
    {
      image.color = color;
    }
  }
}
