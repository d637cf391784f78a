/*
 * Assembles in code the scene the program runs. Prefabs go under an inactive root and are
 * registered by path; then the camera, the car and the parking are placed. Each UI type gets an
 * inactive object under a Canvas, whose serialized fields Fill and Make populate by reflection,
 * and button listeners are then added by child path. ListSizes is shared state: it sizes the lists
 * Make builds and bounds the loops in WireButtons, so a path such as
 * GarageMachinesSlots19/button_slot exists only because both read it. The order matters: the
 * prefab root must exist before Fill can make a card, UI must exist before wiring, and MainScene
 * comes last, configured while inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using GameFramework;
using GameFramework.Ads.Common;
using GameFramework.Localization;
using GameFramework.UI;
using Sources;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Builds what MainScene and its prefabs hold in the Unity project: the camera, the player's
    /// car, the parking, every screen and window with blank placeholders in its fields, the prefabs
    /// GameConfig names, and last the MainScene object itself.
    /// </summary>
    public static class SceneBuilder
    {
        // The road runs along +z at x = 20; bays stand beside it in blocks.
        const float RoadX = 20f;
        /// <summary>
        /// Block i starts at z = -40 + 60i and holds bays at +0, +8 and +16 along z, so block 0
        /// spans -40 to -24 and block 9 spans 500 to 516; left bays stand at x = 15.2 and right
        /// ones at x = 24.8.
        /// </summary>
        const float FirstBlockZ = -40f;
        const float BlockStep = 60f;
        const int Blocks = 10;
        const float BayOffsetX = 4.8f;
        const float BayStep = 8f;

        /// <summary>
        /// List fields sized as the code indexes them.
        /// </summary>
        static readonly Dictionary<string, int> ListSizes = new Dictionary<string, int>
        {
            {"ActiveMachinesSlots", 4}, {"GarageMachinesSlots", 20}, {"dailyBonusElementUIs", 7},
            {"RivalsPlayerInfoUIObjects", 4}, {"RowsTablePlayers", 5}, {"RowsResultMatch", 5},
        };

        /// <summary>
        /// Set by Build before anything else; Prefab parents every prefab under it, including the
        /// cards Make creates while filling screens.
        /// </summary>
        static Transform _prefabs;

        public static void Build()
        {
            // Prefabs wait under an inactive root, as assets do outside the scene.
            _prefabs = new GameObject("[PREFABS]").transform;
            _prefabs.gameObject.SetActive(false);
            BuildPrefabs();

            // Tagged MainCamera so Camera.main finds it; it stands on the road's axis, 25 up and
            // 106 behind the first block at z = -40.
            var camera = new GameObject("Main Camera") {tag = "MainCamera"};
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(RoadX, 25f, -146f);
            camera.AddComponent<CharacterCameraBehaviour>();

            BuildCharacter();
            BuildParking();

            var canvas = new GameObject("Canvas").transform;
            foreach (var type in new[]
            {
                typeof(ScreenMainMenu), typeof(ScreenGame), typeof(ScreenGameOver), typeof(ScreenLevelUp),
                typeof(ScreenGarage), typeof(ScreenShop), typeof(ScreenApplyingCards), typeof(ScreenSettings),
                typeof(ScreenSearchPlayers), typeof(ScreenMultiplayerGame), typeof(ScreenMatchFinish),
                typeof(WindowRebornLife), typeof(WindowGameRated), typeof(WindowGarageMachineInfo),
                typeof(WindowDailyBonus),
            })
            {
                // Each object is named after its type, which Program.Click and PrintScreen match
                // on; it is made inactive before its component is added, so no screen starts out
                // shown.
                var go = Child(canvas, type.Name);
                go.SetActive(false);
                Fill(go.AddComponent(type), go.transform);
            }
            // The shop's message sits on its dark panel.
            var shop = Object.FindObjectsOfType<ScreenShop>(true)[0].transform;
            // Fill made both as direct children of the shop; SetParent with false keeps the text's
            // local placement under its new parent.
            shop.Find("description_info_text").SetParent(shop.Find("back_black_transparent_panel"), false);
            // Each day's labels sit on its claim button and its completed mark.
            foreach (var day in Object.FindObjectsOfType<WindowDailyBonus>(true)[0].GetComponentsInChildren<Transform>(true))
            {
                // Fill names list elements after the field plus their index, so this matches
                // dailyBonusElementUIs0 through dailyBonusElementUIs6; their children carry field
                // names, not this prefix.
                if (day.name.StartsWith("dailyBonusElementUIs"))
                {
                    day.Find("claim_button_title").SetParent(day.Find("claim_button"), false);
                    day.Find("completed_title").SetParent(day.Find("completed_check"), false);
                }
            }
            BuildConsentWindow(canvas);
            // Must follow Fill and the reparenting, since every listener is found by its child
            // path.
            WireButtons();

            var scene = new GameObject("MainScene");
            // Kept inactive while config and dataModules are set, so the component's fields are in
            // place before the object becomes active.
            scene.SetActive(false);
            var main = scene.AddComponent<MainScene>();
            main.config = Resources.Load<GameConfig>("GameConfig");
            main.dataModules.Add(Resources.Load<ScriptableObject>("DataAds"));
            scene.SetActive(true);
        }

        static void BuildCharacter()
        {
            var car = new GameObject("Character");
            car.SetActive(false);
            var body = car.AddComponent<Rigidbody>();
            body.mass = 1000f;
            body.drag = 1f;
            body.angularDrag = 8f;
            // The car has no collider of its own, so its inertia is set outright at 280 on each
            // axis.
            body.inertiaTensor = new Vector3(280f, 280f, 280f);
            car.AddComponent<AudioSource>();
            var engine = car.AddComponent<EngineCarSoundBehaviour>();
            // Set looks fields up by name, so these strings must match the sound component's field
            // names.
            Set(engine, "engineStart", Resources.Load<AudioClip>("Sounds/engine_start"));
            Set(engine, "engineLoop", Resources.Load<AudioClip>("Sounds/engine_loop"));
            Set(engine, "engineStop", Resources.Load<AudioClip>("Sounds/engine_stop"));
            var character = car.AddComponent<CharacterBehaviour>();
            // A root object of its own, not under the car; its Label child carries the Animation
            // and the Text.
            var effect = new GameObject("MoneyAwardingEffectText");
            var label = Child(effect.transform, "Label");
            label.AddComponent<Animation>();
            label.AddComponent<Text>();
            Set(character, "MoneyAwardingEffectText", effect);
            car.SetActive(true);
        }

        static void BuildParking()
        {
            var parking = new GameObject("Parking");
            var generator = parking.AddComponent<ParkingGeneratorBehaviour>();
            var blocks = new List<ParkingBlock>();
            var messengers = new List<ParkingNextSideMessengerBehaviour>();
            for (int i = 0; i < Blocks; i++)
            {
                float z = FirstBlockZ + i * BlockStep;
                var block = new ParkingBlock();
                for (int a = 0; a < 3; a++)
                {
                    // Points are named by block and bay: Left3_1 is block 3's second bay on the
                    // left, at x = 15.2, z = 148.
                    block.LeftSpawnPoints.Add(Point(parking.transform, "Left" + i + "_" + a, RoadX - BayOffsetX, z + a * BayStep));
                    block.RightSpawnPoints.Add(Point(parking.transform, "Right" + i + "_" + a, RoadX + BayOffsetX, z + a * BayStep));
                }
                blocks.Add(block);

                // The messenger spans the road before the block and tells the car where its bay is.
                var messenger = Child(parking.transform, "Messenger" + i);
                // The trigger sits 25 before its block, centred on the road and 30 wide, so it
                // spans x = 5 to 35; for block 0 it stands at z = -65.
                messenger.transform.position = new Vector3(RoadX, 0f, z - 25f);
                Box(messenger, new Vector3(30f, 4f, 1f), true);
                messengers.Add(messenger.AddComponent<ParkingNextSideMessengerBehaviour>());
            }
            // The lists are handed over only after every block is built, by field name through
            // Set.
            Set(generator, "ParkingBlocks", blocks);
            Set(generator, "ParkingNextSideMessengerBehaviours", messengers);
        }

        static void BuildPrefabs()
        {
            // Six variants of each kind, registered as Prefabs/Machine1 to Prefabs/Machine6 and
            // Prefabs/ParkedMachine1 to Prefabs/ParkedMachine6.
            for (int i = 1; i <= 6; i++)
            {
                // The player's machine: the collider tagged Player, its skidmarks as child 4.
                var machine = Prefab("Prefabs/Machine" + i);
                machine.tag = "Player";
                Box(machine, new Vector3(2f, 1.5f, 4.5f), false);
                // These four come first, at indices 0 to 3, which is what puts Skidmarks at index
                // 4.
                foreach (var part in new[] {"Body", "WheelsFront", "WheelsBack", "Lights"})
                    Child(machine.transform, part);
                var skidmarks = Child(machine.transform, "Skidmarks");
                skidmarks.AddComponent<SkidmarksDestoyerBehaviour>().enabled = false;

                var parked = Prefab("Prefabs/ParkedMachine" + i);
                parked.tag = "Vehicle";
                Box(parked, new Vector3(2f, 1.5f, 4.5f), false);
                parked.AddComponent<MachineCollisionBehaviour>();
                parked.AddComponent<SettingsMachineMultiplayerBehaviour>();
            }

            foreach (var side in new[] {"Left", "Right"})
            {
                var bay = Prefab("Prefabs/" + side + "EmptyParking");
                bay.tag = "EmptyParking";
                // A trigger rather than a solid box, so the car can enter the bay instead of
                // striking it.
                Box(bay, new Vector3(3f, 3f, 6f), true);
                bay.AddComponent<ParkingNoticeBehaviour>();
            }

            var police = Prefab("Prefabs/PoliceMachine");
            police.AddComponent<Rigidbody>().mass = 1000f;
            police.AddComponent<PoliceMachineBehaviour>();

            var money = Prefab("Prefabs/MoneyAwarding");
            Child(money.transform, "Coins").AddComponent<MoneyAwardEffectBehaviour>();
        }

        /// <summary>
        /// The buttons whose listeners the scene sets: garage slots pick, settings switches flip
        /// after the screen has read them, daily claim buttons claim their day, the shop's money
        /// packs pass their prices.
        /// </summary>
        static void WireButtons()
        {
            var garage = Object.FindObjectsOfType<ScreenGarage>(true)[0];
            foreach (var inGarage in new[] {false, true})
            {
                // The bounds come from ListSizes, the same counts Make used, so slots 0 to 3 and 0
                // to 19 exist.
                for (int i = 0; i < ListSizes[inGarage ? "GarageMachinesSlots" : "ActiveMachinesSlots"]; i++)
                {
                    // Copies are taken per pass because the lambda would otherwise capture the for
                    // loop's single i and every slot would pass the final count. Tapping
                    // GarageMachinesSlots3/button_slot calls OnSetNextIndexPickingSlot(3), then
                    // OnPickMachine(true).
                    int slot = i;
                    bool garageSlot = inGarage;
                    Find<Button>(garage, (inGarage ? "GarageMachinesSlots" : "ActiveMachinesSlots") + i + "/button_slot").onClick.AddListener(() =>
                    {
                        garage.OnSetNextIndexPickingSlot(slot);
                        garage.OnPickMachine(garageSlot);
                    });
                }
            }

            var settings = Object.FindObjectsOfType<ScreenSettings>(true)[0];
            foreach (var (name, handler) in new (string, Action)[]
            {
                ("sound_mute_toggle", settings.OnSoundMuteToggle), ("music_mute_toggle", settings.OnMusicMuteToggle),
                ("vibration_toggle", settings.OnVibrationToggle), ("notifications_toggle", settings.OnNotificationsToggle),
                ("language_en_ru_toggle", settings.OnCheckmarkLanguage),
            })
            {
                var toggle = Find<SwitchAnim>(settings, name);
                // A Button is added to each switch's object so it can be tapped by path; its
                // listener calls the screen's handler first and animates the switch after.
                toggle.gameObject.AddComponent<Button>().onClick.AddListener(() =>
                {
                    handler();
                    toggle.AnimateSwitch(true);
                });
            }

            var shop = Object.FindObjectsOfType<ScreenShop>(true)[0];
            // Prices are bound here as arguments; the Screen.Method form of Program.Click calls
            // only methods without parameters, so these are tapped by path.
            Find<Button>(shop, "buttonBuy_3").onClick.AddListener(() => shop.OnPayLittleSetCardForMoney(1250));
            Find<Button>(shop, "buttonBuy_4").onClick.AddListener(() => shop.OnPayBigSetCardForMoney(2000));
            Find<Button>(shop, "buttonBuy_5").onClick.AddListener(shop.OnGetFreeCard);

            var daily = Object.FindObjectsOfType<WindowDailyBonus>(true)[0];
            for (int i = 0; i < ListSizes["dailyBonusElementUIs"]; i++)
            {
                // Element i claims day i + 1: dailyBonusElementUIs0 claims day 1, and element 6
                // claims day 7.
                int day = i + 1;
                Find<Button>(daily, "dailyBonusElementUIs" + i + "/claim_button").onClick.AddListener(() => daily.OnClaimBonus(day));
            }
        }

        static T Find<T>(Component root, string path)
        {
            // transform.Find takes a slash-separated path below root; a missing child gives null,
            // and the call then fails.
            return root.transform.Find(path).GetComponent<T>();
        }

        /// <summary>
        /// Built by hand, not by Fill, and its component is added last, after all its labelled
        /// children exist.
        /// </summary>
        static void BuildConsentWindow(Transform canvas)
        {
            // The children the window's "Generate UnityUI Controls" menu makes, each localized.
            var window = Child(canvas, "WindowAdsConsent");
            window.SetActive(false);
            var keys = WindowAdsConsent.Content.LocalizationKeys;
            Label(window.transform, "TitleText", keys.Title);
            Label(window.transform, "MainText", keys.Main);
            Label(window.transform, "AgreeText", keys.Agree);
            foreach (var pair in new[] {("AcceptButton", keys.Accept), ("DeniedButton", keys.Denied)})
            {
                var button = Child(window.transform, pair.Item1);
                button.AddComponent<Image>();
                button.AddComponent<Button>();
                Label(button.transform, "text", pair.Item2);
            }
            window.AddComponent<WindowAdsConsent>();
        }

        static void Label(Transform parent, string name, string key)
        {
            var go = Child(parent, name);
            go.AddComponent<Text>();
            go.AddComponent<Localize>().key = key;
        }

        /// <summary>
        /// Fills the serialized fields the scene would assign: components and objects get a child
        /// of their own named after the field, lists their size, plain classes their own fields.
        /// </summary>
        static void Fill(object target, Transform parent)
        {
            // Walks from the runtime type up through its bases, stopping before MonoBehaviour so
            // Unity's own fields are left alone; DeclaredOnly lists each level's fields once. For
            // a plain class the walk runs until BaseType gives null past object.
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields are always filled; private or protected ones only when marked
                    // [SerializeField].
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    var value = Make(field.FieldType, field.Name, parent);
                    // A null from Make leaves the field's initializer in place, so numbers,
                    // strings and enums keep their defaults.
                    if (value != null)
                        field.SetValue(target, value);
                }
            }
        }

        static object Make(Type type, string name, Transform parent)
        {
            // Checked by name before type, so a field called sample_card gets a fresh Card prefab.
            if (name == "sample_card")
                return Card();
            // Handled before the general component case, which excludes Transform and its
            // subclasses; a plain Transform field gets null.
            if (type == typeof(RectTransform))
                return Child(parent, name).AddComponent<RectTransform>();
            if (typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type))
            {
                var component = Child(parent, name).AddComponent(type);
                // Images that show art get a blank placeholder picture named after the field.
                if (component is Image image && name.Contains("sprite"))
                    image.sprite = Resources.Load<Sprite>("Sprites/" + name);
                return component;
            }
            if (type == typeof(GameObject))
                return Child(parent, name);
            // Only lists named in ListSizes are built; any other list keeps its initializer.
            // Elements follow the same rules under indexed names, so RowsTablePlayers yields
            // RowsTablePlayers0 to RowsTablePlayers4, all children of parent.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && ListSizes.ContainsKey(name))
            {
                var list = (IList) Activator.CreateInstance(type);
                for (int i = 0; i < ListSizes[name]; i++)
                    list.Add(Make(type.GetGenericArguments()[0], name + i, parent));
                return list;
            }
            // Plain serializable classes get a new instance whose own fields are filled under a
            // child named after the field; delegates, Unity objects such as assets, strings and
            // generic types keep their defaults.
            if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && !type.IsGenericType)
            {
                var item = Activator.CreateInstance(type);
                Fill(item, Child(parent, name).transform);
                return item;
            }
            return null;
        }

        static GameObject Card()
        {
            var card = Prefab("Prefabs/Card");
            Fill(card.AddComponent<CardInfo>(), card.transform);
            return card;
        }

        static GameObject Prefab(string path)
        {
            // The object takes the last path segment as its name, so Prefabs/Machine1 becomes
            // Machine1, and it is registered under the full path.
            var go = Child(_prefabs, path.Substring(path.LastIndexOf('/') + 1));
            Resources.Register(path, go);
            return go;
        }

        static Transform Point(Transform parent, string name, float x, float z)
        {
            var point = Child(parent, name).transform;
            point.position = new Vector3(x, 0f, z);
            return point;
        }

        static void Box(GameObject go, Vector3 size, bool trigger)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            // Raising the centre by half the height puts the box's bottom on the object's origin:
            // for a height of 1.5 the centre is 0.75 and the box spans 0 to 1.5.
            box.center = new Vector3(0f, size.y / 2, 0f);
            box.isTrigger = trigger;
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        static void Set(object target, string field, object value)
        {
            // GetField finds fields on the runtime type and public inherited ones, but not private
            // fields of a base class; a name it cannot find gives null, and SetValue then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
