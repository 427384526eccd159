/*
 * Drives a hosted game with scripted input and checks creature AI: a wolf that chases and dies,
 * the behaviour states creatures pass through on a walk across the scene, and the taming of a
 * wolf. MeetTheWolf and Tame form a chain. MeetTheWolf starts the game, arms the player, collects
 * the feed and returns the pack's wolf. Tame expects the caller to have weakened that wolf
 * already. Assertions read both the text the host prints and live objects such as SmartAI, the
 * level manager and database tables. Restart is used to show what survives a save and load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.AI;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Person.Level;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>GameScene's creatures: a wolf pack 25 ahead of the spawn, a deer herd at (-30, 20), a shark in the water at (20, 14).</summary>
    public class CreatureTests
    {
        private const string Menu = "Canvas/GameUI/PlayerCanvas/InventoryMenu/";

        /// <summary>
        /// Returns the first active AI of the named group's SmartAIGroup, or null once none is
        /// left. The kill test relies on that null to show the pack is empty after a load.
        /// </summary>
        private static SmartAI Member(string group)
        {
            return GameObject.Find(group).GetComponent<SmartAIGroup>().ActiveAIs.FirstOrDefault();
        }

        /// <summary>
        /// Builds the sequence Attack, "wait 1" repeated the given number of times and flattened.
        /// For example, 2 gives Attack, wait 1, Attack, wait 1. It returns what the host printed
        /// meanwhile.
        /// </summary>
        private static string Hit(TestHost host, int times)
        {
            return host.Play(Enumerable.Repeat(new[] { Attack, "wait 1" }, times).SelectMany(x => x).ToArray());
        }

        /// <summary>Starts with the axe in hand and berries in the bag, takes the feed sack at (2, 8) and walks on to 18 ahead, where the pack's wolf comes to the player.</summary>
        private static SmartAI MeetTheWolf(TestHost host)
        {
            host.StartGame();
            // The axe is equipped so that later Attack commands hit with it. The berries stay in
            // the bag for the Tame step.
            var axe = Give(13000300, "FlintAxe");
            Give(14000100, "Berries");
            EquipController.Instance.Equip(axe);
            // The input durations are tied to the scene layout and walking speed. Changing either
            // moves the player off the feed sack.
            host.Play("axis Horizontal 0.5", "wait 0.5", "axis Horizontal 0", "axis Vertical 0.5", "wait 2.5", "axis Vertical 0");
            Assert.Contains("Interaction Started FeedSack", host.Use(1f));
            // The final 4 seconds with no input give the wolf time to reach the player.
            host.Play("axis Horizontal -0.5", "wait 0.5", "axis Horizontal 0", "axis Vertical 0.5", "wait 3.7", "axis Vertical 0", "wait 4");
            return Member("Wolves");
        }

        /// <summary>The fifth axe hit leaves the wolf 2.5 of 100; "Tame" opens the transfer slot, where the berries and the feed are dropped.</summary>
        private static string Tame(TestHost host)
        {
            // Callers have already landed four hits, so this hit is the fifth. The Use after it
            // opens the tame interaction, and both outputs are concatenated so the caller can
            // assert on them.
            var printed = Hit(host, 1) + host.Use(1f);
            // Both SlotOf calls run while the argument array is built, before either drag. Both
            // indices therefore describe the grid as it was before the berries were dropped.
            return printed + host.Play("show " + Menu + "Transfer", "drag " + SlotOf("Berries") + " " + Menu + "Transfer/Slot/Slot(Clone)",
                "drag " + SlotOf("AnimalFeed") + " " + Menu + "Transfer/Slot/Slot(Clone)", CloseMenu);
        }

        /// <summary>The inventory slot that shows the item, as "Slot(Clone)#n" among the grid's slots.</summary>
        private static string SlotOf(string item)
        {
            // Collects only active "Slot(Clone)" children, in grid order. FindIndex gives -1 for a
            // missing item, so the result ends in "#0". Otherwise the number is 1-based, so an
            // item in the third active slot gives "#3".
            var slots = GameObject.Find(Menu + "Inventory/Grid").transform.Cast<Transform>().Where(x => x.name == "Slot(Clone)" && x.gameObject.activeSelf).ToList();
            return Menu + "Inventory/Grid/Slot(Clone)#" + (slots.FindIndex(x => (x.GetComponent<SimpleUISlot>().OnClickData as ItemRecord)?.Name == item) + 1);
        }

        private static States State(SmartAI ai)
        {
            return ai._Behaviour.StateMachine.GetCurrentState();
        }

        [Fact]
        public void TheWolfChasesThePlayerAndItsKillGivesExperienceAndKeepsItAwayAfterALoad()
        {
            using (var host = new TestHost())
            {
                // The helper ends with the wolf already next to the player, so the checks below
                // need no further input.
                var wolf = MeetTheWolf(host);
                Assert.Contains("[SmartAIBehaviour] Initialize Wolf(Clone)", host.Output);
                Assert.Same(PlayerStats.Instance, wolf.TargetObject);
                Assert.InRange(Vector3.Distance(wolf.transform.position, GameScene.Player.transform.position), 0f, 1.5f);

                // The experience is read before the hits, so the check below asserts a gain of
                // exactly 45.
                var experience = PlayerLevelManager.Instance.Experience;
                Assert.Contains("[SmartAiGroup] RemoveMember", Hit(host, 6));
                Assert.Equal(experience + 45f, PlayerLevelManager.Instance.Experience);
                // Single throws unless exactly one save row exists for handler 400101.
                var saved = DataBaseManager.GameDataBase.Table<SmartAISaveData>().Single(x => x.HandlerId == 400101);
                // The 590–600 second window tolerates the game time that passes between the kill
                // and this check.
                Assert.InRange(DateTime.Parse(saved.RespawnTime), TimeManager.CurrentDateTime.AddSeconds(590), TimeManager.CurrentDateTime.AddSeconds(600));

                // After the load, the pack must have no member and no wolf object may exist
                // anywhere in the scene.
                host.Restart();
                Assert.Null(Member("Wolves"));
                Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SmartAI>(), x => x.name.StartsWith("Wolf"));
            }
        }

        [Fact]
        public void CreaturesIdleAndPatrolDeerFleeEvenOutOfSightAndTheWolfAndTheSharkChaseTheirLeash()
        {
            using (var host = InGame())
            {
                // Each entry is "SourceName StateType Target", with "-" for no target. For
                // example, "Deer EscapeBehaviourState -" is a deer fleeing with no target.
                var seen = new HashSet<string>();
                // Set once any AI in SwimBehaviourState moves with a nav speed above 1.
                var sharkChases = false;
                // To the deer herd, then to the wolf pack, then on to the shark's water.
                foreach (var (axis, seconds) in new[] { ("Horizontal -0.5", 9f), ("Vertical 0.5", 5f), ("Horizontal 0.5", 9f), ("Horizontal 0", 4f), ("Horizontal 0.5", 7f), ("Horizontal 0", 5f) })
                {
                    host.Play("axis " + axis);
                    // Samples every 0.2 s. Because the steps are summed as floats, the number of
                    // samples can differ by one from seconds / 0.2.
                    for (var t = 0f; t < seconds; t += 0.2f)
                    {
                        host.Play("wait 0.2");
                        seen.UnionWith(UnityEngine.Object.FindObjectsOfType<SmartAI>().Select(x => x.SourceName + " " + x._Behaviour.StateMachine.CurrentState.GetType().Name + " " + (x.TargetObject ? x.TargetObject.name : "-")));
                        sharkChases |= UnityEngine.Object.FindObjectsOfType<SmartAI>().Any(x => x._Behaviour.StateMachine.CurrentState is GALMEZA.Survival.AI.Person.SwimBehaviourState && x.Move.NavAgent.speed > 1f);
                    }
                    // Keeps the axis name, for example "Vertical" from "Vertical 0.5", and sets
                    // that axis to 0 before the next leg.
                    host.Play("axis " + axis.Split(' ')[0] + " 0");
                }

                Assert.Contains(seen, x => x.EndsWith(" IdleBehaviourState -"));
                Assert.Contains(seen, x => x.EndsWith(" PatrolBehaviourState -"));
                Assert.Contains(seen, x => x.Contains(" EvadeBehaviourState "));
                // Seeing both the Player-target and the no-target strings shows that a deer keeps
                // escaping after it has lost sight of the player.
                Assert.Contains("Deer EscapeBehaviourState Player", seen);
                Assert.Contains("Deer EscapeBehaviourState -", seen);
                Assert.Contains("Wolf PursueBehaviourState Player", seen);
                Assert.Contains("Shark SwimBehaviourState Player", seen);
                Assert.True(sharkChases);
            }
        }

        [Fact]
        public void AWolfUnderFivePercentHealthIsTamedWithAnimalFeedTakesOrdersIsFedAndComesBackTamedAfterALoad()
        {
            using (var host = new TestHost())
            {
                var wolf = MeetTheWolf(host);
                // Four hits are not enough, so Use must not enter TameState yet.
                Hit(host, 4);
                Assert.DoesNotContain("TameState", host.Use(1f));

                var printed = Tame(host);
                Assert.Contains("Interaction Started Wolf(Clone) (GALMEZA.Survival.AI.Tame.TameState)", printed);
                Assert.Contains("Transfer/Tip: Place Animal Feed here.", printed);
                Assert.Contains("[DevToDev] Game AnimalTamed=Wolf", printed);
                Assert.Equal("400", Events.GetEventValue("Tame"));
                // After taming, one berry and two feed remain in the inventory, and the wolf's
                // health is back at 100.
                Assert.Equal(1, Storage.inventoryStorage.FilteredRecord(x => x.Name == "Berries").Count);
                Assert.Equal(2, Storage.inventoryStorage.FilteredRecord(x => x.Name == "AnimalFeed").Count);
                Assert.True(wolf.SmartAiTame.IsTamed);
                Assert.Equal(100f, wolf.DamageReciever.Health.CurrentValue);
                // The hunger bar image is captured now so its fill can later be compared with the
                // hunger value.
                var hunger = wolf.transform.Find("TameCanvas(Clone)/Hunger").GetComponent<Image>();

                Assert.Contains("OrderStayTameState", host.Use(1f));
                var spot = wolf.transform.position;
                // Over 20 seconds under the stay order, the wolf must not move more than 0.01,
                // while its hunger falls into 78–79.
                host.Play("wait 20");
                Assert.Equal(States.Stay, State(wolf));
                Assert.InRange(Vector3.Distance(spot, wolf.transform.position), 0f, 0.01f);
                Assert.InRange(wolf.SmartAiTame.Hunger.CurrentValue, 78f, 79f);
                Assert.Equal(wolf.SmartAiTame.Hunger.Percents, hunger.fillAmount);

                // This Use feeds the wolf, raising hunger to at least 98.5. The next Use switches
                // the order back to default, which shows as Idle.
                Assert.Contains("[DevToDev] Game AnimalFeed=0", host.Use(1f));
                Assert.Equal("400", Events.GetEventValue("Feed"));
                Assert.InRange(wolf.SmartAiTame.Hunger.CurrentValue, 98.5f, 100f);
                Assert.Contains("OrderDefaultTameState", host.Use(1f));
                Assert.Equal(States.Idle, State(wolf));
                // It follows the player; walked up to, it is found by Use.
                host.Play("axis Vertical -0.5", "wait 4", "axis Vertical 0", "wait 4");
                // Flattens the offset to the ground plane. The axes get half the unit direction,
                // and the wait (distance − 1) / 3 stops the player about 1 unit short. For
                // example, a wolf 7 away gives a wait of 2 s. Invariant formatting keeps a '.'
                // decimal point whatever the culture.
                var way = Vector3.ProjectOnPlane(wolf.transform.position - GameScene.Player.transform.position, Vector3.up);
                host.Play(FormattableString.Invariant($"axis Horizontal {way.normalized.x / 2f}"), FormattableString.Invariant($"axis Vertical {way.normalized.z / 2f}"),
                    FormattableString.Invariant($"wait {(way.magnitude - 1f) / 3f}"), "axis Horizontal 0", "axis Vertical 0");
                Assert.Contains("Interaction Started Wolf(Clone) (GALMEZA.Survival.AI.Tame.OrderStayTameState)", host.Use(1f));
                host.Use(1f);

                // Forcing hunger down to 14 is enough for the hungry tip to appear within 0.5 s.
                wolf.SmartAiTame.Hunger.CurrentValue = 14f;
                Assert.Contains("Your animal Wolf is hungry", host.Play("wait 0.5", "show Canvas/Tips"));

                // After the load, exactly one tamed wolf exists, and it keeps handler id 400101.
                Assert.Contains("[SmartAITameManager] Load: Wolf(Clone) GameScene", host.Restart());
                var tamed = UnityEngine.Object.FindObjectsOfType<SmartAI>().Single(x => x.SmartAiTame.IsTamed);
                Assert.Equal(400101, tamed.InstanceSave.HandlerId);
                // It has left its pack for good: no wild twin comes back under its id.
                Assert.Same(tamed, UnityEngine.Object.FindObjectsOfType<SmartAI>().Single(x => x.InstanceSave.HandlerId == 400101));
                Assert.Empty(GameObject.Find("Wolves").GetComponent<SmartAIGroup>().ActiveAIs);
                // The hunger may have fallen since it was set to 14 but must not have risen, and
                // it stays at least 5.
                Assert.InRange(tamed.SmartAiTame.Hunger.CurrentValue, 5f, 14f);
            }
        }
    }
}
