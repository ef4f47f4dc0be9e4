/*
 * A panel view that only passes its component to UICompBase.
 */
using UIFramework;

namespace HotfixScript.View
{
	internal class Bag_midianView : UICompBase
	{
		public Bag_midianView(AComponent aComponent) : base(aComponent)
		{
		}
	}
}
