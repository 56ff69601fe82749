/*
 * A score counter tagged with the customer mood whose count it shows.
 */
using ContactZoo.Characters;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
	public class EmotionCounter : ScoreCounter
	{
		[SerializeField]
		private CustomerMood _mood;

		public CustomerMood Mood => _mood;
	}
}
