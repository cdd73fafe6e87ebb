/*
 * Checks small scene components and the generic state machine one behaviour at a time, stepping
 * the simulated engine where a component acts on Start or over time.
 */
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class CoreComponentTests : SceneTest
{
    [Fact]
    public void DestroyInSecondsRemovesItsObjectAfterItsDelay()
    {
        // Delay 0.5 s: after 20 frames of 0.02 s, 0.4 s has passed and the object remains. After
        // 40 frames, 0.8 s, it is gone, which Unity's object truth test reports as false.
        var destroyer = Make<DestroyInSeconds>();
        Set(destroyer, "timeDelay", 0.5f);
        Engine.Run(20, 0.02f);
        Assert.True(destroyer.gameObject);
        Engine.Run(20, 0.02f);
        Assert.False(destroyer.gameObject);
    }

    [Fact]
    public void DisableOnStartDeactivatesItsObject()
    {
        var disabler = Make<DisableOnStart>();
        Assert.True(disabler.gameObject.activeSelf);
        // The object stays active until the first step runs Start.
        Engine.Step(0.02f);
        Assert.False(disabler.gameObject.activeSelf);
    }

    [Fact]
    public void ButtonOnClickHidesItsObject()
    {
        var button = Make<ButtonOnClick>();
        button.Clicked();
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void DisablePartnerMenuHidesBothAndRestoresOnlyDisablePartner()
    {
        var partner = new GameObject("Partner");
        var disablePartner = new GameObject("DisablePartner");
        var menuObject = new GameObject("Menu");
        // Created inactive so Partner and DisablePartner are set before the menu's enable hook
        // runs.
        menuObject.SetActive(false);
        var menu = menuObject.AddComponent<DisablePartnerMenu>();
        menu.Partner = partner;
        menu.DisablePartner = disablePartner;

        menuObject.SetActive(true);
        Assert.False(partner.activeSelf);
        Assert.False(disablePartner.activeSelf);

        // Disabling the menu brings back DisablePartner only, and Partner stays hidden.
        menuObject.SetActive(false);
        Assert.False(partner.activeSelf);
        Assert.True(disablePartner.activeSelf);
    }

    [Fact]
    public void StateMachineRunsExitThenEnterAndRejectsUnknownOrRepeatedStates()
    {
        var log = new List<string>();
        var machine = new StateMachine<string>();
        machine.addState("a", () => log.Add("enter a"), () => log.Add("exit a"), () => log.Add("update a"));
        machine.addState("b", () => log.Add("enter b"), null, null);

        // The repeated change to a is ignored rather than exiting and re-entering, and state b's
        // null exit and update are accepted.
        machine.changeState("a");
        machine.changeState("a");
        machine.update();
        machine.changeState("b");

        Assert.Equal(new[] { "enter a", "update a", "exit a", "enter b" }, log);
        Assert.Equal("b", machine.currentState);
        Assert.Throws<System.ArgumentException>(() => machine.changeState("c"));
        Assert.Throws<System.ArgumentException>(() => machine.addState("a", null, null, null));
    }
}
