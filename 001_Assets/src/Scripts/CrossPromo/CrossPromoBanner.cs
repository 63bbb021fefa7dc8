/*
 * Component that holds a banner's UI Image and its link in public fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromo {
	public class CrossPromoBanner : MonoBehaviour {
		public Image imgBanner;
		public string link;
	}
}
