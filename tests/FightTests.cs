using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The fight: units that drive in and take turns, the player's taps on enemies and abilities, auto
// mode, pause, the end of a fight in Rewards or LevelFailed, and the rules a fight rests on.
public class FightTests
{
    // Records the events a fight posts, in order.
    private sealed class Recorder : IListener
    {
        public readonly List<KeyValuePair<EVENT_TYPE, Component>> Seen = new List<KeyValuePair<EVENT_TYPE, Component>>();
        public readonly List<Object> Params = new List<Object>();

        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, Object Param = null)
        {
            Seen.Add(new KeyValuePair<EVENT_TYPE, Component>(Event_Type, Sender));
            Params.Add(Param);
        }
    }

    // A unit of the fight built from the "Character" prefab, with an event manager to post to.
    private static DALVIVAN_CharacterController Unit(int health, int speed = 10)
    {
        GlobalVariables gv = new GlobalVariables();
        gv.RecalculateLevelCuts();
        Character c = new Character("Unit", new CharacterClass("Tank", new DALVIVANEditorData()), gv.Rarities[0], 1, gv);
        c.Stats["Health"] = health;
        c.Stats["Speed"] = speed;
        c.Stats["Attack"] = 100;
        c.Car = Build.Prefab("Car");
        c.Avatar = Build.Prefab("Avatar");
        DALVIVAN_CharacterController unit = Object.Instantiate(Build.Prefab("Character")).GetComponent<DALVIVAN_CharacterController>();
        unit.SetUpFromCharacterData(c);
        return unit;
    }

    private static Recorder World(params EVENT_TYPE[] events)
    {
        Engine.Reset();
        Scenes.Register();
        Build.Obj<DALVIVAN_EventManager>("EventManager");
        Recorder recorder = new Recorder();
        foreach (EVENT_TYPE e in events)
        {
            DALVIVAN_EventManager.Instance.AddListener(e, recorder);
        }
        return recorder;
    }

    [Fact]
    public void DamageIsClampedHealIsAShareOfMaximumHealthAndNoHealthIsDeath()
    {
        Recorder recorder = World(EVENT_TYPE.CHARACTER_DEATH);
        DALVIVAN_CharacterController unit = Unit(200);

        unit.DoDamage(150);
        Assert.Equal(50f, unit.GetHealth());
        unit.Heal(15);
        Assert.Equal(80f, unit.GetHealth());
        unit.Heal(100);
        Assert.Equal(200f, unit.GetHealth());
        unit.Hemorrhage();
        Assert.Equal(180f, unit.GetHealth());
        Assert.Empty(recorder.Seen);

        unit.DoDamage(500);
        Assert.Equal(0f, unit.GetHealth());
        Assert.Single(recorder.Seen);
        Assert.Same(unit, recorder.Seen[0].Value);
    }

    [Fact]
    public void StatesAndBoostsLastTheirTurnsOneMoreWhenSelfAppliedAndImmunityBlocksStunAndDecreases()
    {
        Recorder recorder = World(EVENT_TYPE.POSTURN);
        DALVIVAN_CharacterController unit = Unit(200, 10);
        Engine.Step();

        unit.AddStatus(Hability.StatesEnum.STUN, 1, 0, false);
        unit.AddBoost(Hability.AttributtesEnum.SPEED, Hability.ActionEnum.INCREASE, 50, 1, true);
        Assert.True(unit.HasState(Hability.StatesEnum.STUN));
        Assert.Equal(15, unit.GetCharacterCalculated().Stats["Speed"]);
        Assert.Equal(10, unit.GetCharacter().Stats["Speed"]);

        unit.UpdateLists();
        Assert.False(unit.HasState(Hability.StatesEnum.STUN));
        Assert.Equal(15, unit.GetCharacterCalculated().Stats["Speed"]);
        unit.UpdateLists();
        Assert.Equal(10, unit.GetCharacterCalculated().Stats["Speed"]);
        // Entering stun and speed, then leaving each: two entries and two exits.
        Assert.Equal(4, recorder.Params.Count);
        Assert.False(((DALVIVAN_PosturnInfo)recorder.Params[3]).enter);

        unit.AddStatus(Hability.StatesEnum.INMUNITY, 2, 0, true);
        unit.AddStatus(Hability.StatesEnum.STUN, 2, 0, false);
        unit.AddBoost(Hability.AttributtesEnum.ATTACK, Hability.ActionEnum.DECREASE, 30, 2, false);
        Assert.False(unit.HasState(Hability.StatesEnum.STUN));
        Assert.Equal(unit.GetCharacter().Stats["Attack"], unit.GetCharacterCalculated().Stats["Attack"]);
        Assert.Equal(3, unit.GetTurnsForBuff(((DALVIVAN_PosturnInfo)recorder.Params[4])));
        Assert.Empty(Engine.Errors);
    }
}
