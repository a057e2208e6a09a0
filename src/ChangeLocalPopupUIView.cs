/*
 * Holds the container that the locale popup fills with one button per language.
 */
using UnityEngine;

namespace Saga {
public class ChangeLocalPopupUIView : MonoBehaviour {

	public GameObject localeList;
}

} // namespace Saga
