/*
 * Builds the goal strip from a level: Build makes one child view from GoalUiPrefab for each
 * collect goal and each toy goal. Each view gets its icon from GoalUiHelper.GetGoalSprite, which
 * reads the sprite fields of this panel. Each view is then stored by its goal, so GetGoalUi can
 * find it later. Build must run before the lookups return anything.
 */
using System.Collections.Generic;
using UnityEngine;
using WelleVo.Lorlabex.Core;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Goals
{
    /// <summary>
    /// The level's goals above the board: one goal view per collect goal and toy goal, with its
    /// icon (from the sprites below) and its count, kept up to date as the board reports items
    /// collected.
    /// </summary>
    public class GoalsPanel : MonoBehaviour
    {
        /// <summary>
        /// Icons assigned in the Inspector; this class never reads them itself, but passes the
        /// whole panel to GoalUiHelper.GetGoalSprite, which picks among them.
        /// </summary>
        public Sprite RedCube;
        public Sprite YellowCube;
        public Sprite PurpleCube;
        public Sprite OrangeCube;
        public Sprite GreeenCube;
        public Sprite BlueCube;
        public Sprite Lego;
        public Sprite Waffle;
        public Sprite Cinnamon;
        public Sprite ColorLego;
        public Sprite MoveBomb;
        public Sprite TimeBlock;
        public Sprite Beachball;
        public Sprite EasterEgg;
        public Sprite Pumpkin;
        public Sprite Brownie;
        public Sprite GiftItem;
        public Sprite Rotor;
        public Sprite Bucket;
        public Sprite Tnt;
        public Sprite Ice;
        public Sprite Rock;
        public Sprite MagicHat;
        public Sprite ColorChangingYellow;
        public Sprite ColorChangingRed;
        public Sprite ColorChangingBlue;
        public Sprite ColorChangingGreen;
        public Sprite ColorChangingPurpleCube;
        public Sprite ColorChangingOrange;
        public Sprite Toast;
        public Sprite CandyJar;
        public Sprite HeartItem;
        public Sprite GoldItem;
        public Sprite DiamondItem;
        public Sprite BigWin;
        public Sprite Toy1;
        public Sprite Toy2;
        public Sprite Toy3;
        public Sprite Toy4;
        public Sprite Toy5;
        public Sprite Toy6;
        public Sprite Toy7;
        public Sprite Toy8;
        /// <summary>
        /// When the Inspector leaves this array empty, Build fills it from Resources.
        /// </summary>
        public Sprite[] PinWheel;
        public GameObject GoalUiPrefab;

        private readonly Dictionary<CollectGoal, GoalUi> _collectGoals = new Dictionary<CollectGoal, GoalUi>();
        private readonly Dictionary<ToyGoal, GoalUi> _toyGoals = new Dictionary<ToyGoal, GoalUi>();

        /// <summary>
        /// Gives null rather than throwing for a goal the level does not have, or before Build has
        /// run.
        /// </summary>
        public GoalUi GetGoalUi(CollectGoal collectGoal)
        {
            GoalUi goalUi;
            return _collectGoals.TryGetValue(collectGoal, out goalUi) ? goalUi : null;
        }

        public GoalUi GetGoalUi(ToyGoal toyGoal)
        {
            GoalUi goalUi;
            return _toyGoals.TryGetValue(toyGoal, out goalUi) ? goalUi : null;
        }

        /// <summary>
        /// Makes a goal view for each of the level's goals.
        /// </summary>
        public void Build(LevelManager levelManager, Level level)
        {
            // Three pin-wheel sprites are loaded from Resources/Goals only when the Inspector
            // array is empty. Resources.Load gives null for a missing sprite, so the array may
            // then hold nulls.
            if (PinWheel.Length == 0)
            {
                PinWheel = new[] { Resources.Load<Sprite>("Goals/PinWheel4"), Resources.Load<Sprite>("Goals/PinWheel5"), Resources.Load<Sprite>("Goals/PinWheel6") };
            }
            // Collect goals are added first, then toy goals. Each Instantiate appends the view as
            // the panel's last child, so the views appear in that order.
            foreach (KeyValuePair<CollectGoal, int> goal in level.CollectGoals)
            {
                GoalUi goalUi = Add(levelManager, level, goal.Value, GoalUiHelper.GetGoalSprite(goal.Key, this));
                // The goal is set after Add, which only fills in the count, the icon and the level
                // references.
                goalUi.CollectGoal = goal.Key;
                // Indexer assignment, so running Build twice replaces the stored view without
                // destroying the first view's object.
                _collectGoals[goal.Key] = goalUi;
            }
            foreach (KeyValuePair<ToyGoal, int> goal in level.ToyGoals)
            {
                GoalUi goalUi = Add(levelManager, level, goal.Value, GoalUiHelper.GetGoalSprite(goal.Key, this));
                goalUi.ToyGoal = goal.Key;
                _toyGoals[goal.Key] = goalUi;
            }
        }

        private GoalUi Add(LevelManager levelManager, Level level, int count, Sprite icon)
        {
            // Instantiated as a child of the panel, keeping the prefab's local position and scale.
            GameObject view = Instantiate(GoalUiPrefab, transform);
            // Named after the icon, so a sprite named X gives an object named "Goal X". A null
            // icon throws here.
            view.name = "Goal " + icon.name;
            // The prefab must carry a GoalUi component, or the assignments below meet null.
            GoalUi goalUi = view.GetComponent<GoalUi>();
            goalUi.CurrentLevel = level;
            goalUi.CurrentLevelManager = levelManager;
            goalUi._isGamePlays = true;
            goalUi.GoalImage.sprite = icon;
            // The count and references are set before ResetGoalUi and UpdateText run, so those
            // calls can use this goal's values.
            goalUi.CountLeft = count;
            goalUi.ResetGoalUi();
            goalUi.UpdateText(count);
            return goalUi;
        }
    }
}
