/*
 * Holds one step of a chapter: its level config and the nodes that follow it. Init builds the
 * node's visual ChapterObject on the first call, placed under this node at zero anchored position.
 * Later calls reuse that object and only pass on the new position, playable flag, first flag and
 * save.
 */
using ContactZoo.Configs;
using ContactZoo.UI;
using UnityEngine;

namespace ContactZoo.Chapter
{
    [ExecuteInEditMode]
    public class ChapterNode : MonoBehaviour
    {
        [SerializeField] 
        private ChapterNode[] _nextNodes;

        [SerializeField] 
        private LevelConfig _levelConfig;
        
        private ChapterObject _chapterObject;

        public ChapterNode[] NextNodes
        {
            get { return _nextNodes; }
        }

        public ILevelConfig LevelConfig
        {
            get { return _levelConfig; }
        }

        public bool IsOptional
        {
            // Levels of type BONUS count as optional; ChapterObject shows them with the optional
            // marker and animal sprites.
            get { return _levelConfig.LevelType == Controllers.LevelTypes.BONUS; }
        }

        public void Init(ChapterObject chapterObjectPrefab, int position, bool isPlayable, bool isFirst, LevelResultsPanel levelResultsPanel, Saving.LevelSave save = null)
        {
            // Because the object is made only once, a node set up again from another parent is
            // updated in place and is not duplicated.
            if (_chapterObject == null)
            {
                _chapterObject = Instantiate(chapterObjectPrefab);
				
                _chapterObject.RectTransform.SetParent(transform, false);
                _chapterObject.RectTransform.anchoredPosition = Vector2.zero;
            }

            _chapterObject.Init(this, position, isFirst, isPlayable, levelResultsPanel, save);
        }
    }
}
