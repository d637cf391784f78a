using System.Collections.Generic;
using Extentions;
using GameFramework;
using UnityEngine;

namespace Sources
{
    /// <summary>
    /// Holds the run: state, mode, trip counters, level and money, the police call, cards, the
    /// match and the daily bonus. Level L works towards Config.LevelTask[L], whose target is the
    /// total of parked cars that reaches level L + 1 and whose present car is the gift there.
    /// </summary>
    public class Gameplay : ICreateOnRequest, IAwake
    {
        public GameplayState gameplayState = GameplayState.WAITING_GAME;

        private GameMode _gameMode = GameMode.SINGLEPLAYER;

        private int _tripCounterMoney;
        private int _tripCounterParkedCars;
        private int _tripSpeedIncrements;

        private readonly List<GameObject> _policeMachines = new List<GameObject>();
        private readonly DailyBonusController _dailyBonusController = new DailyBonusController();

        private List<MultiplayerPlayerData> _multiplayerPlayersData = new List<MultiplayerPlayerData>();
        private Timer _timerMatch;
        private MatchBotEmulator _matchBotEmulator;

        private static readonly string[] BotNames =
            {"Alex", "Maxim", "Olga", "Dmitry", "Kate", "Ivan", "Anna", "John"};

        /// <summary>
        /// Runs from MainScene.Setup, before any OnAwake, so the first run has a car to drive when
        /// CharacterBehaviour spawns its machine.
        /// </summary>
        public Gameplay()
        {
            Session session = Game.Session;
            if (session.garage.GetCountMachinesInGame() == 0)
            {
                session.CurrentPlayerLevel = 1;
                session.LastReceivedLevel = 1;
                MachineDataConfig firstCar = Game.Config.LevelTask[0].GetPresentCar();
                session.garage.AddMachineToGame(new GarageMachineData(firstCar.GetReceivingLevel(), firstCar.GetProfit(), 0, false));
            }
            session.GameTargetParkedMachinesForLevelUp = GetTargetParkedCars(session.CurrentPlayerLevel);
        }

        public void OnAwake()
        {
            if (_dailyBonusController.NewDayCome())
            {
                // Its OnHide leads on to the level-up screen or the main menu, as below.
                Game.UI.Get<WindowDailyBonus>().Show();
            }
            else if (GetLastReceivedLevel() != GetPlayerLevel())
            {
                Game.UI.Show<ScreenLevelUp>();
            }
            else
            {
                Game.UI.Show<ScreenMainMenu>();
            }
        }

        #region Run flow

        public void PlayGame()
        {
            ResetProgressInTripForRestart();
            RestartAllGameplayBehaviours();
            gameplayState = GameplayState.PLAYING_GAME;
        }

        public void WaitingGame()
        {
            gameplayState = GameplayState.WAITING_GAME;
        }

        /// <summary>
        /// The car goes back to just behind where it failed; the trip goes on.
        /// </summary>
        public void ContinueGame()
        {
            GetCharacterBehaviour().ResetCharacter();
            gameplayState = GameplayState.PLAYING_GAME;
        }

        public void RestartAllGameplayBehaviours()
        {
            UnspawnPoliceMachines();
            Game.Get<ParkingGeneratorBehaviour>().ReGenerateParking();
            GetCharacterBehaviour().RestartCharacter();
            Game.Get<CharacterCameraBehaviour>().RestartCharacterCamera();
        }

        /// <summary>
        /// Clears the trip counters, the trip's speed increments among them: a new trip starts at
        /// the level's speed.
        /// </summary>
        public void ResetProgressInTripForRestart()
        {
            _tripCounterMoney = 0;
            _tripCounterParkedCars = 0;
            _tripSpeedIncrements = 0;
        }

        public void ResetPlayerDeltaSpeed()
        {
            _tripSpeedIncrements = 0;
        }

        /// <summary>
        /// Called by the police car once it stands next to the failed player.
        /// </summary>
        public void RestartGame()
        {
            UnspawnPoliceMachines();
            if (_gameMode == GameMode.SINGLEPLAYER)
            {
                Game.UI.Get<ScreenGame>().ShowWindowRebornLife();
            }
        }

        public void CallPoliceMachine(Vector3 position, Transform parent)
        {
            GameObject police = Game.PoliceMachines.Spawn(Game.Config.PoliceMachinePrefab, parent);
            _policeMachines.Add(police);
            police.GetComponent<PoliceMachineBehaviour>().CallPoliceMachineToPlayer(position);
        }

        private void UnspawnPoliceMachines()
        {
            foreach (GameObject police in _policeMachines)
            {
                // A car still driving in must not restart the game from the pool.
                Game.Ticks.Remove(police.GetComponent<PoliceMachineBehaviour>());
                Game.PoliceMachines.Unspawn(police);
            }
            _policeMachines.Clear();
        }

        public CharacterBehaviour GetCharacterBehaviour()
        {
            return Game.Get<CharacterBehaviour>();
        }

        public GameMode GetGameMode()
        {
            return _gameMode;
        }

        /// <summary>
        /// Entering multiplayer deals four new bots into the one list the match screens share.
        /// </summary>
        public void SetGameMode(GameMode gameMode)
        {
            _gameMode = gameMode;
            if (gameMode == GameMode.MULTIPLAYER)
            {
                List<string> names = new List<string>(BotNames);
                names.Remove(GetPlayerName());
                ListExtensions.Shuffle(names);
                _multiplayerPlayersData.Clear();
                for (int i = 0; i < 4; i++)
                {
                    _multiplayerPlayersData.Add(new MultiplayerPlayerData {NamePlayer = names[i], MoneyEarned = 0});
                }
            }
        }

        #endregion

        #region Money, trip and level

        /// <summary>
        /// A positive amount is a parked car: it counts, speeds the car up and may raise the level.
        /// A negative amount is a multiplayer fine.
        /// </summary>
        public void OnMachineParked(int money)
        {
            Session session = Game.Session;
            _tripCounterMoney += money;
            session.GameAmountMoney += money;
            if (money > 0)
            {
                _tripCounterParkedCars++;
                _tripSpeedIncrements++;
                session.GameAmountParkedCars++;
                while (session.CurrentPlayerLevel < Game.Config.LevelTask.Count &&
                       session.GameAmountParkedCars >= GetTargetParkedCars(session.CurrentPlayerLevel))
                {
                    session.CurrentPlayerLevel++;
                }
                session.GameTargetParkedMachinesForLevelUp = GetTargetParkedCars(session.CurrentPlayerLevel);
            }

            ScreenGame screenGame = Game.UI.Get<ScreenGame>();
            screenGame.SetCounterMoney(_tripCounterMoney);
            screenGame.SetCounterParcedCarsInTrip(_tripCounterParkedCars);
            screenGame.SetLevelProgressToLevelUp(GetProgressInPercentRatioToLevelUp());
            screenGame.SetCurrentLevel(GetPlayerLevel());
        }

        public void DoubleMoney()
        {
            Game.Session.GameAmountMoney += _tripCounterMoney;
            _tripCounterMoney *= 2;
        }

        public void AddMoney(int money)
        {
            Game.Session.GameAmountMoney += money;
        }

        public void MinusMoney(int money)
        {
            Game.Session.GameAmountMoney -= money;
        }

        public int GetGameAmountMoney()
        {
            return Game.Session.GameAmountMoney;
        }

        public int GetGameAmountParkedCars()
        {
            return Game.Session.GameAmountParkedCars;
        }

        public int GetTripCounterMoney()
        {
            return _tripCounterMoney;
        }

        public int GetTripCounterParkedCars()
        {
            return _tripCounterParkedCars;
        }

        public int GetPlayerLevel()
        {
            return Game.Session.CurrentPlayerLevel;
        }

        public int GetLastReceivedLevel()
        {
            return Game.Session.LastReceivedLevel;
        }

        public void SetLastReceivedLevelToCurrentLevelIndex()
        {
            Game.Session.LastReceivedLevel = Game.Session.CurrentPlayerLevel;
        }

        public int GetAmountTargetMachinesToLevelUp()
        {
            return Game.Session.GameTargetParkedMachinesForLevelUp;
        }

        /// <summary>
        /// Share of the way from the previous level's target to this one's, 0..1; 1 past the last
        /// task.
        /// </summary>
        public float GetProgressInPercentRatioToLevelUp()
        {
            int level = GetPlayerLevel();
            if (level >= Game.Config.LevelTask.Count)
            {
                return 1.0f;
            }
            int previousTarget = GetTargetParkedCars(level - 1);
            int target = GetTargetParkedCars(level);
            return Mathf.Clamp01((float) (GetGameAmountParkedCars() - previousTarget) / (target - previousTarget));
        }

        /// <summary>
        /// Total of parked cars that reaches level + 1: the last task's past the end.
        /// </summary>
        private int GetTargetParkedCars(int level)
        {
            return Game.Config.LevelTask[Mathf.Min(level, Game.Config.LevelTask.Count - 1)].GetTargetParkedCars();
        }

        public float GetCurrentPlayerMovingSpeed()
        {
            int taskIndex = Mathf.Clamp(GetPlayerLevel() - 1, 0, Game.Config.LevelTask.Count - 1);
            return Game.Config.LevelTask[taskIndex].GetCharacterSpeed() + _tripSpeedIncrements * Game.Config.DeltaIncrementSpeed;
        }

        #endregion

        #region Cards

        public SequenceApplyingCards ApplyCard()
        {
            SequenceApplyingCards sequence = new SequenceApplyingCards();
            sequence.AddApplyingCardDataToSequence(ApplyOneCard(CardType.GOLD_CARD, Game.Config.GoldCardLevelUpValue));
            return sequence;
        }

        public SequenceApplyingCards ApplySetCard(int amountCards)
        {
            SequenceApplyingCards sequence = new SequenceApplyingCards();
            for (int i = 0; i < amountCards; i++)
            {
                sequence.AddApplyingCardDataToSequence(ApplyOneCard(CardType.RARE_CARD, 1));
            }
            return sequence;
        }

        /// <summary>
        /// Upgrades a random machine of the lineup and the garage together.
        /// </summary>
        private ApplyingCardData ApplyOneCard(CardType cardType, int levels)
        {
            Garage garage = Game.Session.garage;
            int index = Random.Range(0, garage.GetCountMachinesInGame() + garage.GetCountMachinesInGarage());
            MachineType machineType = MachineType.IN_GAME;
            if (index >= garage.GetCountMachinesInGame())
            {
                index -= garage.GetCountMachinesInGame();
                machineType = MachineType.IN_GARAGE;
            }
            GarageMachineData machine = machineType == MachineType.IN_GAME
                ? garage.GetDataMachineInGameOfIndex(index)
                : garage.GetDataMachineInGarageOfIndex(index);
            int addedProfit = machine.ApplyCardLevels(levels);

            ApplyingCardData cardData = new ApplyingCardData();
            cardData.SetCardType(cardType);
            cardData.SetMachineType(machineType);
            cardData.SetMachineIndex(index);
            cardData.SetCurrentProgressLevelMachine(machine.GetProgressLevel());
            cardData.SetCurrentReceivingLevelMachine(machine.GetReceivingLevel());
            cardData.SetAddedProgressLevelMachine(levels);
            cardData.SetCurrentProfitMachine(machine.GetProfit());
            cardData.SetAddedProfitMachine(addedProfit);
            cardData.SetSpriteMachine(machine.GetSprite());
            return cardData;
        }

        #endregion

        #region Multiplayer and daily bonus

        public string GetPlayerName()
        {
            return Game.Session.PlayerName;
        }

        public List<MultiplayerPlayerData> GetMultiplayerPlayerDataList()
        {
            return _multiplayerPlayersData;
        }

        public Timer GetTimerMatch()
        {
            return _timerMatch ?? (_timerMatch = new Timer(Game.Config.DurationMatchInMinutes));
        }

        public MatchBotEmulator GetMatchBotEmulator()
        {
            return _matchBotEmulator ?? (_matchBotEmulator = new MatchBotEmulator(GetPlayerName(), ref _multiplayerPlayersData));
        }

        public DailyBonusController GetDailyBonusController()
        {
            return _dailyBonusController;
        }

        #endregion
    }
}
