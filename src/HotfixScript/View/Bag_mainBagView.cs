/*
 * Sets up a recycling scroll list. CreateHandle wraps each pooled row object and records it by
 * GameObject, and DataHandle looks that wrapper up to store the row's current data index. No row
 * content is filled in.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;

namespace HotfixScript.View
{
	internal class Bag_mainBagView : UICompBase
	{
		private Dictionary<GameObject, ScrollLoopItemEx> scrollItemDic;
		private ScrollViewLoop scrollViewLoop;

		public Bag_mainBagView(AComponent aComponent) : base(aComponent)
		{
			scrollItemDic = new Dictionary<GameObject, ScrollLoopItemEx>();
			scrollViewLoop = new ScrollViewLoop(uiACom.GetComp<ScrollRectCus>("Scroll View"),
				uiACom.GetGameObject("Item"),
				CreateHandle, DataHandle);
		}

		private void CreateHandle(int dataIndex, GameObject go)
		{
			ScrollLoopItemEx scrollLoopItemEx = new ScrollLoopItemEx(dataIndex, go);
			scrollItemDic[go] = scrollLoopItemEx;
		}

		private void DataHandle(int dataIndex, GameObject go)
		{
			ScrollLoopItemEx scrollLoopItemEx = scrollItemDic[go];
			scrollLoopItemEx.dataIndex = dataIndex;
		}
	}
}
