/*
 * Runs a dressing minigame. One clothing pair is picked at random and shown as a thought image.
 * Four buttons are built from that pair's body and neck items, plus one body item and one neck
 * item taken from other pairs. Each click dresses the mannequin and uses one of two attempts.
 * After the second click, the number of wrong picks sets the result. OnGameStart calls Clear
 * first, so a restart destroys the previous thought and buttons and resets both counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ContactZoo.Minigames
{
    public class TwoFromFourPanel : MinigamePanel
    {
        #region Constants

        private const float BUTTON_SIZE_X = 80f;
        private const float BUTTON_SIZE_Y = 80f;

        #endregion

        [SerializeField] private MannequinObject _mannequin;
        [SerializeField] private RectTransform _wearThinkAnchor;
        [SerializeField] private RectTransform _buttonsContainer;
        [SerializeField] private ClothesPairConfig[] _clothesPairConfigs;

        [SerializeField] private ClothesThoughtObject _clothesThoughtPrefab;
        [SerializeField] private SelectWearButton _selectWearButtonPrefab;

        private ClothesThoughtObject _clothesThoughtObject;
        private List<SelectWearButton> _wearButtons;
        /// <summary>
        /// Counts wrong picks in the current round. Clear resets it to zero.
        /// </summary>
        private int _wrongs;
        /// <summary>
        /// Clear sets this to 2, and each click lowers it by one. The round is graded when it
        /// reaches zero.
        /// </summary>
        private int _attemptsLeft;

        protected override string GameName
        {
            get { return "TwoFromFourGame"; }
        }

        public override void OnGameStart()
        {
            Clear();
            _wearButtons = new List<SelectWearButton>();
            List<WearButtonInfo> buttonsInfo = new List<WearButtonInfo>();
            ClothesPairConfig pair = _clothesPairConfigs[UnityEngine.Random.Range(0, _clothesPairConfigs.Length)];

            // Chooses the wrong body item from a random pair whose body config differs from the
            // target's. First throws when no such pair exists, for example when only one pair is
            // configured. The same holds for the neck item below.
            IClothesConfig wrongBodyWear = _clothesPairConfigs.Where(x => x.BodyWearConfig != pair.BodyWearConfig)
                .OrderBy(x => UnityEngine.Random.value).First().BodyWearConfig;
            IClothesConfig wrongNeckWear = _clothesPairConfigs.Where(x => x.NeckClothesConfig != pair.NeckClothesConfig)
                .OrderBy(x => UnityEngine.Random.value).First().NeckClothesConfig;

            _clothesThoughtObject = Instantiate(_clothesThoughtPrefab);
            _clothesThoughtObject.SetParent(_wearThinkAnchor);
            _clothesThoughtObject.Image.sprite = pair.PairSprite;
            _clothesThoughtObject.Image.preserveAspect = true;
            
            // Builds two right entries and two wrong entries, giving one right and one wrong
            // option for each slot.
            buttonsInfo.Add(new WearButtonInfo(pair.BodyWearConfig, true));
            buttonsInfo.Add(new WearButtonInfo(pair.NeckClothesConfig, true));
            buttonsInfo.Add(new WearButtonInfo(wrongBodyWear, false));
            buttonsInfo.Add(new WearButtonInfo(wrongNeckWear, false));

            // Sorting by slot keeps the two body buttons together and the two neck buttons
            // together. The random ThenBy shuffles which of the two comes first within each slot.
            buttonsInfo = buttonsInfo.OrderBy(x => x.Slot).ThenBy(x => UnityEngine.Random.value).ToList();

            float sizeX = BUTTON_SIZE_X * 0.5f;
            float sizeY = BUTTON_SIZE_Y * 0.5f;
            int column = 0;
            int row = 0;

            foreach (WearButtonInfo info in buttonsInfo)
            {
                SelectWearButton button = Instantiate(_selectWearButtonPrefab);
                // Hands OnButtonClick to each button as its callback, along with the sprite, slot
                // and correctness the callback will receive.
                button.Init(info.Icon, info.WearSprite, info.Slot, info.IsRight, OnButtonClick);
                button.RectTransform.SetParent(_buttonsContainer, false);
                _wearButtons.Add(button);
                column++;
                if (column > 1)
                {
                    column = 0;
                    row++;
                }
            }

            // In upgraded mode, fires the click listeners of a random right button as if it were
            // tapped. It then hides and disables every button in that slot, the clicked one
            // included, so only the other slot is left to choose.
            if (_isUpgraded)
            {
                SelectWearButton rightButton = _wearButtons.Where(x => x.IsRight).OrderBy(x => UnityEngine.Random.value).First();
                rightButton.Button.onClick.Invoke();
                foreach (SelectWearButton button in _wearButtons)
                {
                    if (button.Slot == rightButton.Slot)
                    {
                        button.gameObject.SetActive(false);
                        button.Button.interactable = false;
                        button.SetColors();
                    }
                }
            }
        }

        /// <summary>
        /// Dresses the mannequin in the clicked sprite and spends an attempt. A click on a wrong
        /// item also raises _wrongs.
        /// </summary>
        private void OnButtonClick(bool isRight, WearType slot, Sprite sprite)
        {
            _mannequin.SetWear(slot, sprite);
            _attemptsLeft--;
            if (!isRight)
            {
                _wrongs++;
            }

            // The second click ends the round. Right then wrong leaves _wrongs at 1, giving
            // MEDIUM; two wrong picks give BAD.
            if (_attemptsLeft == 0)
            {
                switch (_wrongs)
                {
                    case 0:
                        OnGameFinish(CompleteStates.GOOD);
                        break;
                    case 1:
                        OnGameFinish(CompleteStates.MEDIUM);
                        break;
                    default:
                        OnGameFinish(CompleteStates.BAD);
                        break;
                }
            }
            else
            {
                // Only the first click shows the intermediate right or wrong reaction, because the
                // last click finishes the game instead.
                Singleton<ContactZoo.Level.SpecialEffectController>.Instance.ShowMinigameReaction(isRight, Vector2.zero, null);
            }
        }

        /// <summary>
        /// Resets the mannequin and both counters, then destroys the previous round's objects. The
        /// null checks cover the first start, when nothing has been created yet.
        /// </summary>
        private void Clear()
        {
            _mannequin.Init();
            _wrongs = 0;
            _attemptsLeft = 2;
            if (_clothesThoughtObject != null)
            {
                Destroy(_clothesThoughtObject.gameObject);
            }

            if (_wearButtons != null)
            {
                foreach (SelectWearButton button in _wearButtons)
                {
                    Destroy(button.gameObject);
                }

                _wearButtons.Clear();
            }
        }

        /// <summary>
        /// Describes one button before it is instantiated. Only the IClothesConfig constructor is
        /// called here; it reads the icon, the wear sprite and the slot type from the config.
        /// </summary>
        private class WearButtonInfo
        {
            public WearButtonInfo(Sprite icon, Sprite wearSprite, bool isRight, WearType slot)
            {
                Icon = icon;
                WearSprite = wearSprite;
                IsRight = isRight;
                Slot = slot;
            }

            public WearButtonInfo(IClothesConfig config, bool isRight)
            {
                Icon = config.WearIcon;
                WearSprite = config.Wear;
                IsRight = isRight;
                Slot = config.Type;
            }

            public Sprite Icon { get; private set; }

            public Sprite WearSprite { get; private set; }

            public bool IsRight { get; private set; }

            public WearType Slot { get; private set; }
        }
    }
}
