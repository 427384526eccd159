/*
 * Zenject signal types that carry string arguments for game, craft, attack, inventory and
 * aggregated events; PlayerSignal reuses GameSignal's two-string shape.
 */
using GALMEZA.Survival.QuestSystem;
using UnityEngine;
using Zenject;
using Object = System.Object;

namespace Zenject
{
    public class GameSignal : Signal<string, string, GameSignal> { }
    public class CraftSignal : Signal<string, string,string, CraftSignal> { }
    public class PlayerSignal : GameSignal { }
    public class AttackSignal : Signal<string,string,string,AttackSignal>{ }
    public class InventorySignal : Signal<string,string,string,InventorySignal> { }
    public class EventAggregatorSignal : Signal<string,EventAggregatorSignal>{ }

}
