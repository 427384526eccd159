using System.Linq;
using GALMEZA.Survival.AI;
using GALMEZA.Survival.AI.Person;
using GALMEZA.Survival.AI.Tame;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// GameScene's creatures: the creature prefabs and the tame bars; a wolf pack 25 ahead of the spawn, a deer herd at
    /// (-30, 20) and a shark in the water at (20, 14), each spawning from the pool; the environment list they find
    /// targets in; and the player's tamed group with its tame manager.
    /// </summary>
    public static partial class GameScene
    {
        static partial void BuildCreatures()
        {
            Resources.RegisterPrefab("TameCanvas", TameCanvas);
            Resources.RegisterPrefab("Creatures/Wolf", () => Creature("Wolf", new SmartAIData
            {
                Hunger = 100, DamageScores = 10, DefensePenetration = 50, AttackRate = 1, AttackDistance = 1.5f,
                ReactionRadius = 15, RunSpeed = 6, WalkSpeed = 2, PatrolRadius = 10, GroupPatrolRadius = 6, SpawnTime = 600
            }, "AnimalFeed", "RawMeat"));
            Resources.RegisterPrefab("Creatures/Deer", () => Creature("Deer", new SmartAIData
            {
                Hunger = 80, ReactionRadius = 10, RunSpeed = 7, WalkSpeed = 1.5f, PatrolRadius = 15, GroupPatrolRadius = 8,
                SpawnTime = 600
            }, "AnimalFeed"));
            Resources.RegisterPrefab("Creatures/Shark", () =>
            {
                var shark = Creature("Shark", new SmartAIData
                {
                    Hunger = 120, DamageScores = 20, DefensePenetration = 50, AttackRate = 1, AttackDistance = 2,
                    ReactionRadius = 14, RunSpeed = 5, WalkSpeed = 2, PatrolRadius = 8, GroupPatrolRadius = 4, SpawnTime = 900
                }, "RawMeat");
                shark.GetComponent<SmartAIBehaviour>().IsSwimming = true;
                return shark;
            });
            var prefabs = new[] { "Wolf", "Deer", "Shark" }.Select(x => Resources.Load<GameObject>("Creatures/" + x)).ToArray();

            Manager<EnvironmentManager>();
            CreatureGroup("Wolves", prefabs[0], new Vector3(0f, 0f, 25f), 400100, 1);
            CreatureGroup("Deer", prefabs[1], new Vector3(-30f, 0f, 20f), 400200, 3);
            CreatureGroup("Sharks", prefabs[2], new Vector3(20f, 0f, 14f), 400300, 1);

            // A sack of feed on the way to the pack; what it holds comes from SourceDrop.
            var sack = Make.Component<BoxCollider>("FeedSack").gameObject.AddComponent<DropBase>();
            sack.transform.position = new Vector3(2f, 0.5f, 8f);
            sack.Initialize("FeedSack", true);
            sack.IsActive = true;

            var tamer = Player.AddComponent<SmartAITameManager>();
            Make.Set(tamer, "_tamedGroup", Player.AddComponent<SmartAIGroup>());
            Make.Set(tamer, "avalibleAnimals", prefabs.Select(x => x.GetComponent<SmartAI>()).ToArray());
        }

        /// <summary>A group with its saved id, as the editor bakes it, that spawns up to count creatures.</summary>
        private static SmartAIGroup CreatureGroup(string name, GameObject prefab, Vector3 position, int handlerId, int count)
        {
            var group = Make.Component<SmartAIGroup>(name);
            group.transform.position = position;
            group.possibleCreeps = new[] { prefab };
            group.MaxActiveAIs = count;
            var save = group.gameObject.AddComponent<InstanceSave>();
            save.HandlerId = handlerId;
            Make.Set(group, "_instanceSave", save);
            return group;
        }

        /// <summary>A creature as its prefab holds it: model and body collider, moves, target finding, states, taming.</summary>
        private static GameObject Creature(string name, SmartAIData data, params string[] feed)
        {
            var root = new GameObject(name);
            var body = Make.Component<BoxCollider>("Model", root.transform);
            body.size = new Vector3(1f, 2f, 2f);
            // The creature stands on the ground at its origin; its body rises above it.
            body.center = new Vector3(0f, 1f, 0f);
            var ai = root.AddComponent<SmartAI>();
            ai.Data = data;
            Make.Set(ai, "_balance", new SourceBalance());
            Make.Set(ai, "_damageReciever", root.AddComponent<DamageReciever>());
            Make.Set(ai, "_instanceSave", root.AddComponent<RespawnModule>());
            ai.Move = root.AddComponent<SmartAIMove>();
            ai.Move.Entity = ai;
            ai.Move.Initialize();
            ai.Target = root.AddComponent<SmartAITargetModule>();
            ai.Target.Entity = ai;
            ai._Behaviour = root.AddComponent<SmartAIBehaviour>();

            var tame = root.AddComponent<SmartAITame>();
            ai.SmartAiTame = tame;
            tame.Init(ai, 100, data.Hunger);
            tame.PossibleNames = feed;
            tame.InitStates();
            root.AddComponent<InteractableStateMachine>().allInteractable = new InteractableBase[]
            {
                root.GetComponent<TameState>(), root.GetComponent<FeedTameState>(),
                root.GetComponent<OrderStayTameState>(), root.GetComponent<OrderDefaultTameState>()
            };
            return root;
        }

        private static GameObject TameCanvas()
        {
            var canvas = Make.Canvas("TameCanvas");
            var bars = canvas.gameObject.AddComponent<SmartAITameUIController>();
            Make.Set(bars, "_canvas", canvas);
            Make.Set(bars, "_healthImage", Make.Image("Health", canvas.transform));
            Make.Set(bars, "_hungerImage", Make.Image("Hunger", canvas.transform));
            return canvas.gameObject;
        }
    }
}
