/*
 * Plays a comics sequence page by page and reports when it ends. Init clears any pages under the
 * anchor, stores the config and shows the first page; each page raises OnPageEnd after its last
 * bubble, which creates the next page. Clicks on this object go to the current page, which reveals
 * one bubble per click. OnComicsEnd fires with the isEndComics flag when the pages run out or when
 * Skip is pressed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ContactZoo
{

    /// <summary>
    /// A concrete subclass of the generic UnityEvent so that Unity can serialize it; the bool
    /// carries isEndComics.
    /// </summary>
    [System.Serializable]
    public class EndEvent : UnityEvent<bool> { }

    [RequireComponent(typeof(RectTransform))]
    public sealed class ComicsController : MonoBehaviour, IComicsController, IPointerClickHandler
    {
        #region	CONSTS
        private const float NEXT_PAGE_MAX_OFFSET = 5f;
        private const float NEXT_PAGE_MAX_ANGLE_OFFSET = -10f;
        #endregion

        #region	VARIABLES
        [SerializeField] private ComicsData _config = null;

        #region unity components
        [SerializeField] private RectTransform _pageAnchor = null;
        [SerializeField] private ComicsPageObject _pagePrefab = null;
        [SerializeField] private Image _backgroundImage = null;
        [SerializeField] private Button _skipButton;
        #endregion

        private RectTransform _rectTransform;
        private IComicsPageObject _currentPage = null;
        private int _nextPageIndex = 0;
        private bool _isEndComics;
        private EndEvent _onComicsEnd = new EndEvent();

        public IComicsData Config => _config;
        public EndEvent OnComicsEnd => _onComicsEnd;
        #endregion

        #region BEHAVIOR METHODS

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        public void Init(IComicsData config, bool isEndComics)
        {
            _nextPageIndex = 0;
            
            foreach(Transform child in _pageAnchor)
            {
                Destroy(child.gameObject);
            }

            _rectTransform = GetComponent<RectTransform>();
            _config = config as ComicsData;
            _isEndComics = isEndComics;
            Debug.Log("Current config loaded: " + _config.name);

            NextPage();

            // Listeners are cleared first so that re-initialising does not stack skip handlers.
            _skipButton.onClick.RemoveAllListeners();
            _skipButton.onClick.AddListener(() => {
                _onComicsEnd.Invoke(_isEndComics);
            });
        }

        #region INTERFACE
        public void OnPointerClick(PointerEventData eventData)
        {
            _currentPage.OnClick();
        }
        #endregion
        #endregion

        private void UpdatePageAnchor()
        {
            _pageAnchor.anchoredPosition = new Vector2(Random.Range(-NEXT_PAGE_MAX_OFFSET, NEXT_PAGE_MAX_OFFSET), Random.Range(-NEXT_PAGE_MAX_OFFSET, NEXT_PAGE_MAX_OFFSET));
            _pageAnchor.eulerAngles = new Vector3(0, 0, Random.Range(10f, NEXT_PAGE_MAX_ANGLE_OFFSET));
        }

        private void NextPage()
        {
            // Computed before the bounds check: a page with bubbles shows its first bubble at
            // once, while a page with none waits for a click, and that click ends it.
            bool needShowPage = _nextPageIndex < _config.Pages.Length && _config.Pages[_nextPageIndex].BubbleNodes.Length > 0;
            Debug.Log("Go to next page");
            if (_nextPageIndex >= _config.Pages.Length)
            {
                Debug.Log("Comics has ended");
                // With three pages this branch runs on the fourth call, after the third page ends.
                _onComicsEnd.Invoke(_isEndComics);
                return;
            }

            _currentPage = Instantiate(_config.Pages[_nextPageIndex] as ComicsPageObject, _pageAnchor);
            _currentPage.Init(_pageAnchor, _pageAnchor);
            // Earlier pages stay under the anchor, and each new page is added as a later child on
            // top of them.
            _currentPage.OnPageEnd.AddListener(() => { NextPage(); });
            _nextPageIndex++;

            if (needShowPage)
            {
                _currentPage.OnClick();
            }
        }
    }
}
