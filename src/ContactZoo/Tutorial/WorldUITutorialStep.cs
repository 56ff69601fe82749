/*
 * A TutorialStep subclass that adds only an empty Awake method.
 */
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Tutorial
{
	public class WorldUITutorialStep : TutorialStep
	{
		private void Awake()
		{
		}
	}
}
