using System;
using System.Reflection;
using GameFramework;
using GameFramework.Common;
using GameFramework.Data;
using Sources;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class GameRulesTests
    {
        readonly ITestOutputHelper _out;
        public GameRulesTests(ITestOutputHelper o) { _out = o; }

        static void ExampleScene()
        {
            Host.Reset();
            foreach (var f in typeof(Game).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) f.SetValue(null, null);
            foreach (var f in typeof(Game).GetFields(BindingFlags.Static | BindingFlags.Public))
                if (f.FieldType == typeof(Pool)) f.SetValue(null, new Pool(f.Name));
            TestScene.NewSaveFolder();
            UnityEngine.Random.InitState(1);
            Example.SceneBuilder.Build();
            Host.Run(1f);
        }

        [Fact]
        public void GameRules_Probe()
        {
            var s = TestScene.Start<MainScene>(sc => sc.config = Resources.Load<GameConfig>("GameConfig"));
            _out.WriteLine("level " + Game.Gameplay.GetPlayerLevel() + " target " + Game.Gameplay.GetAmountTargetMachinesToLevelUp());
            _out.WriteLine("gift " + Game.NotificationMessenger.FreeGiftIsAvalaible() + " notif " + GameServiceLocator.Options.Notifications);
            var sw = System.Diagnostics.Stopwatch.StartNew();
            ExampleScene();
            _out.WriteLine("built in " + sw.ElapsedMilliseconds);
            _out.WriteLine("level " + Game.Gameplay.GetPlayerLevel() + " money " + Game.Session.GameAmountMoney + " days " + Game.Get<DataLaunches>().ConsecutiveDays);
            _out.WriteLine("char child " + Game.Gameplay.GetCharacterBehaviour().transform.GetChild(0).name);
            _out.WriteLine("dailyshown " + Game.UI.Get<WindowDailyBonus>().gameObject.activeSelf);
        }
    }
}
