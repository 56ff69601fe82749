/*
 * Models a seat that a customer can reserve and a player can occupy, with buy and upgrade states
 * saved per chair. Init builds an ID from the chapter theme and the attached ChairID and spawns
 * the theme's chair object. It then takes the chair's state from the save or from the serialized
 * availability flag, and LevelStartInit shows or disables the chair. Upgrade steps from FOR_ADD to
 * ACTIVE to ACTIVE_UPGRADED and writes each step back to the save. SetCustomer reserves the chair
 * without raising events, Sit announces the held customer, and a null customer frees the chair
 * through Stand.
 */
using ContactZoo.Characters;
using ContactZoo.Controllers;
using ContactZoo.Ids;
using ContactZoo.Saving;
using UnityEngine;

namespace ContactZoo.Level
{
    [RequireComponent(typeof(ChairID))]
    public class ChairPoint : MonoBehaviour, IChairPoint
    {
        public event OnChairEvent OnStand;

        public event OnPointSetEvent OnCustomerSet;

        private const string CHAIR_KEY = "chair";
        private ICharacter _customer;
        private bool _isCustomerArrived;
        /// <summary>
        /// A chair with no save entry and this flag set to false starts as FOR_ADD, waiting to be
        /// bought.
        /// </summary>
        [SerializeField] private bool _isAvailable = true;
        private ChairID _chairId;

        public string ObjectID { get; private set; }

        /// <summary>
        /// Busy simply means a customer is held, so SetCustomer(null) makes the chair free again.
        /// </summary>
        public bool IsBusy => Customer != null;
        public bool IsAvailable => _isAvailable;

        public ILevelObject LevelObject { get; private set; }
        public Transform Transform => transform;
        public LevelObjectState CurrentState { get; private set; }

        /// <summary>
        /// Buying a chair (state FOR_ADD) and upgrading it use separate prices. A chapter price of zero
        /// or less falls back to the global config price.
        /// </summary>
        public int UpgradePrice
        {
            get
            {
                if (CurrentState == LevelObjectState.FOR_ADD)
                {
                    if (GameSettings.CurrentChapter.ChairPrice > 0)
                    {
                        return GameSettings.CurrentChapter.ChairPrice;
                    }
                    else
                    {
                        return GameSettings.GameConfig.ChairPrice;
                    }
                }
                else
                {
                    if (GameSettings.CurrentChapter.ChairUpgradePrice > 0)
                    {
                        return GameSettings.CurrentChapter.ChairUpgradePrice;
                    }
                    else
                    {
                        return GameSettings.GameConfig.ChairUpgradePrice;
                    }
                }
            }
        }

        private void Awake()
        {
            _chairId = GetComponent<ChairID>();
            // The chair starts OFF until Init assigns a real state.
            CurrentState = LevelObjectState.OFF;
            Customer = null;
            Player = null;
        }

        public void Init(ILevelController controller)
        {
            // The ID joins the theme name and the chair number, so the same number in different
            // themes is saved separately; theme Jungle with ID 3 gives "Jungle_chair_3".
            ObjectID = $"{GameSettings.CurrentChapter.Theme.Name}_chair_{_chairId.ID}";
            LevelObject = Instantiate(GameSettings.CurrentChapter.Theme.Chair as LevelObject);
            // A saved entry wins, with true restoring ACTIVE_UPGRADED and false ACTIVE; without an
            // entry, _isAvailable picks between ACTIVE and FOR_ADD.
            if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.ChairSaves.ContainsKey(ObjectID))
            {
                CurrentState = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.ChairSaves[ObjectID]
                    ? LevelObjectState.ACTIVE_UPGRADED
                    : LevelObjectState.ACTIVE;
            }
            else if (_isAvailable)
            {
                CurrentState = LevelObjectState.ACTIVE;
            }
            else
            {
                CurrentState = LevelObjectState.FOR_ADD;
            }
            LevelObject.SetParent(transform);
            if (CurrentState == LevelObjectState.OFF && controller.LevelType == LevelTypes.TUTORIAL)
            {
                CurrentState = LevelObjectState.OFF;
            }
            LevelObject.Init(CurrentState);
            Debug.Log(ObjectID);
        }

        public void LevelStartInit()
        {
            // Only a chair still OFF is disabled; ACTIVE, upgraded and FOR_ADD chairs get their
            // layer order set.
            if (CurrentState == LevelObjectState.OFF || CurrentState == LevelObjectState.OFF)
            {
                LevelObject.Disable();
            }
            else
            {
                LevelObject.SetLayerOrder();
            }
        }

        public void Upgrade()
        {
            // Each call advances one step, FOR_ADD to ACTIVE (buying) or ACTIVE to
            // ACTIVE_UPGRADED; any other state is left as is and nothing is saved.
            switch(CurrentState)
            {
                case LevelObjectState.FOR_ADD:
                    LevelObject.Init(LevelObjectState.ACTIVE);
                    CurrentState = LevelObjectState.ACTIVE;
                    AddToSave();
                    break;
                case LevelObjectState.ACTIVE:
                    LevelObject.Init(LevelObjectState.ACTIVE_UPGRADED);
                    CurrentState = LevelObjectState.ACTIVE_UPGRADED;
                    AddToSave();
                    break;
                default:
                    break;
            }
        }

        private void AddToSave()
        {
            // The chair's state is stored as a bool under ObjectID, false for ACTIVE and true for
            // ACTIVE_UPGRADED, which Init reads back. An existing entry is overwritten and a new
            // one is added.
            if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.ChairSaves.ContainsKey(ObjectID))
            {
                switch(CurrentState)
                {
                    case LevelObjectState.ACTIVE:
                        SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.ChairSaves[ObjectID] = false;
                        break;
                    case LevelObjectState.ACTIVE_UPGRADED:
                        SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.ChairSaves[ObjectID] = true;
                        break;
                }
            }
            else
            {
                switch (CurrentState)
                {
                    case LevelObjectState.ACTIVE:
                        SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.ChairSaves.Add(ObjectID, false);
                        break;
                    case LevelObjectState.ACTIVE_UPGRADED:
                        SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.ChairSaves.Add(ObjectID, true);
                        break;
                }
            }
        }

        /// <summary>
        /// The Customer setter raises no event, so Sit is the step that tells OnCustomerSet
        /// listeners about the reserved customer; with no customer it does nothing.
        /// </summary>
        public void Sit()
        {
            if(OnCustomerSet != null && _customer != null)
            {
                OnCustomerSet(this, _customer);
            }
        }

        private void Stand()
        {
            // The seat is cleared first, so OnStand listeners already see the chair as free.
            Customer = null;
            if (OnStand != null)
            {
                OnStand(this);
            }
        }

        public ICharacter Customer { get => _customer; private set => _customer = value; }
        public ICharacter Player { get; private set; }

        public bool SetPlayer(ICharacter player)
        {
            // Only the first player is kept; any later call, null included, returns false and
            // leaves Player unchanged.
            if(Player == null)
            {
                Player = player;
                return true;
            }
            return false;
        }

        public void CustomerLeaving()
        {
            
        }

        public bool SetCustomer(ICharacter customer, bool isForced = false)
        {
            // A null customer frees the chair and always succeeds.
            if (customer == null)
            {
                Stand();
                return true;
            }
            // With isForced the new customer replaces whoever sits here. Otherwise an occupied
            // chair accepts only its current customer, so repeat calls for that customer return
            // true.
            if (Customer == null || isForced)
            {
                Customer = customer;
                return true;
            }
            else if (Customer == customer)
            {
                return true;
            }
            return false;
        }

        private void OnDrawGizmos()
        {
        }

        private void OnDrawGizmosSelected()
        {
        }
    }
}
