/*
 * Sets up a chapter's map by walking its graph of ChapterNodes depth-first from the first node,
 * giving each node its saved level result and whether it can be played. Init looks up the current
 * save's progress under the chapter ID, using an empty list when there is none. It clears the
 * shared playable set and then starts the recursion. A child is playable when its parent's level
 * is done or the levels cheat is on.
 */
using System.Collections.Generic;
using System.Linq;
using ContactZoo.Configs;
using ContactZoo.Saving;
using ContactZoo.UI;
using UnityEngine;

namespace ContactZoo.Chapter
{
    public sealed class ChapterManager : MonoBehaviour
    {
        [SerializeField] private ChapterNode _firstChapterNode;

        // Nodes already made playable by one of their parents in this Init.
        private readonly HashSet<ChapterNode> _playableNodes = new HashSet<ChapterNode>();

        public ChapterNode FirstChapterNode
        {
            get { return _firstChapterNode; }
        }

        public void Init(IChapterConfig chapterConfig, ChapterObject prefab, LevelResultsPanel levelResultsPanel, bool isCurrent)
        {
            SaveData saveData = SaveManager.Instance.SaveData;
            List<LevelSave> saves = new List<LevelSave>();

            if (saveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapterConfig.ID))
            {
                saves = saveData.CurrentProfile.CurrentSave.Progress[chapterConfig.ID].ChapterProgress;
                Debug.Log($"save for chapter loaded");
            }

            _playableNodes.Clear();
            // The first node is playable only when this chapter is the current one; its position
            // number starts at 1.
            SetupChapterNode(_firstChapterNode, 1, prefab, saves, levelResultsPanel, isCurrent);
        }

        private void SetupChapterNode(ChapterNode node, int position, ChapterObject prefab, List<LevelSave> saves, LevelResultsPanel levelResultsPanel, bool isPlayable)
        {
            // A null progress list is treated as empty, so every node then has no save.
            if (saves == null) saves = new List<LevelSave>();
            
            // Matches the save by level config ID; if several saves share an ID the first one
            // wins, and if none match the node is set up as never played.
            LevelSave save = saves.Where(x => x.ID == node.LevelConfig.ID).FirstOrDefault();
            // A node reached from several parents is playable once any of them unlocks it.
            if (isPlayable) _playableNodes.Add(node); else isPlayable = _playableNodes.Contains(node);
            // isFirst marks a playable level that is not yet done: in a current chapter with no
            // save, the first node gets isPlayable true and isFirst true, so it shows its play
            // button.
            bool isFirst = isPlayable && (save == null || !save.IsDone);

            node.Init(prefab, position, isPlayable, isFirst, levelResultsPanel, save);

            if (save != null && save.IsDone)
            {
                Debug.Log($"Level {node.LevelConfig.Name} is passed");
            }

            if (node.NextNodes != null && node.NextNodes.Length > 0)
            {
                // Position is depth, not order: the first node is 1, its children are 2 and their
                // children 3, so siblings share a number. A node reached by several paths is set
                // up once per path, and the last call sets its state.
                position++;
                foreach (var nextNode in node.NextNodes)
                {
                    SetupChapterNode(nextNode, position, prefab, saves, levelResultsPanel,
                        ( save != null && save.IsDone) || GameSettings.IsLevelsCheat);
                }
            }
        }
    }
}
