/*
 * Asset for one comics sequence: its pages, read in index order by the controller, and a
 * background sprite.
 */
using UnityEngine;

namespace ContactZoo
{
	[CreateAssetMenu(menuName = "Comics/Comics Data File")]
	public sealed class ComicsData : ScriptableObject, IComicsData
	{
		[SerializeField] private ComicsPageObject[] _pages = null;
		[SerializeField] private Sprite _backgroundImage;
		public IComicsPageObject[] Pages => _pages;
		public Sprite BackgroundImage => _backgroundImage;
	}
}
