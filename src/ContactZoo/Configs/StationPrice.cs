/*
 * Serializable buy and upgrade price pair that ChapterConfig maps to each station.
 */
using System;
using UnityEngine;

namespace ContactZoo.Configs {
	[Serializable]
	public class StationPrice {
		[SerializeField]
		private int _buyPrice;
		[SerializeField]
		private int _upgradePrice;

		public int BuyPrice => _buyPrice;
		public int UpgradePrice => _upgradePrice;
	}
}
