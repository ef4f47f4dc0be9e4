/*
 * A panel view that only passes its component to UICompBase.
 */
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
	internal class Bag_xunbaoView : UICompBase
	{
		public Bag_xunbaoView(AComponent aComponent) : base(aComponent)
		{
		}
	}
}
