/*
 * Shows an integer score as text; subclasses can reach the protected text field.
 */
using TMPro;
using UnityEngine;

namespace ContactZoo.UI
{
	public class ScoreCounter : MonoBehaviour
	{
		[SerializeField]
		protected TextMeshProUGUI _scoreText;
		
		public void SetScore(int value)
		{
			_scoreText.SetText(value.ToString());
		}
		
	}
}
