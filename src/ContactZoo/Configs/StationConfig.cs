/*
 * Holds one station type's data as a ScriptableObject asset: identifier and name, the scene object
 * and minigame panel, service time, buy and upgrade prices, icon, and the text keys for its
 * upgrade header, upgrade text and add text. Every member is a read-only pass-through exposed
 * through IStationConfig, with the scene object and panel handed out as their interfaces.
 */
using ContactZoo.Level;
using ContactZoo.Minigames;
using UnityEngine;

namespace ContactZoo.Configs {
	[CreateAssetMenu(menuName = "Contact Zoo/Station Config")]
	public class StationConfig : ScriptableObject, IStationConfig {
		[SerializeField, UniqueIdentifier]
		private string				_stationID;
		[SerializeField]
		private string				_name;
		[SerializeField]
		private StationObject		_stationObject;
		[SerializeField]
		private float				_serviceTime = 3f;
		[SerializeField]
		private MinigamePanel		_minigamePanel;
		[SerializeField]
		private int					_buyPrice = 300;
		[SerializeField]
		private int					_upgradePrice = 300;
		[SerializeField]
		private Sprite              _icon;
		[SerializeField]
		private string              _upgradeHeaderKey;
		[SerializeField]
		private string              _upgradeTextKey;
		[SerializeField]
		private string              _addTextKey;

		public string ID => _stationID;
		public string Name => _name;
		public IStationObject StationObject => _stationObject;
		public float ServiceTime => _serviceTime;
		public IMinigamePanel MinigamePanel => _minigamePanel;
		public int BuyPrice => _buyPrice;
		public int UpgradePrice => _upgradePrice;
		public Sprite Icon => _icon;
		public string UpgradeHeaderKey => _upgradeHeaderKey;
		public string UpgradeTextKey => _upgradeTextKey;
		public string AddTextKey => _addTextKey;
	}
}
