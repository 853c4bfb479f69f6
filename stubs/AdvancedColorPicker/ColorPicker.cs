// Stand-in for the Advanced Color Picker's picker component: it holds the colour the player has
// picked.
using UnityEngine;

namespace AdvancedColorPicker
{
	public class ColorPicker : MonoBehaviour
	{
		public Color CurrentColor { get; set; }
	}
}
