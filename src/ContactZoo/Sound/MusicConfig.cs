/*
 * Editor-created asset naming the Wwise events to post for starting and stopping one music track.
 */
using UnityEngine;

namespace ContactZoo.Sound
{
		[CreateAssetMenu(menuName = "Contact Zoo/New Music Config")]
		public class MusicConfig : ScriptableObject {

			#region FIELDS

			[SerializeField]
			private string _playEventString;
			[SerializeField]
			private string _stopEventString;
			#endregion

			#region PROPERTIES

			public string PlayEventString
			{
				get
				{
					return _playEventString;
				}
			}

			public string StopEventString
			{
				get
				{
					return _stopEventString;
				}
			}
			#endregion

		}
}
