/*
 * Checks that a CreateBooleanHandle keeps its manager overridden only while the component is
 * enabled on an active object, and that it releases and retakes the override as it is toggled.
 */
using UnityEngine;
using Xunit;

public class HandleTests : SceneTest
{
    [Fact]
    public void CreateBooleanHandleHoldsAHandleOnItsManagerWhileEnabled()
    {
        var manager = Make<BooleanHandleManager>();
        var holderObject = new GameObject("Holder");
        // The object starts inactive so the manager field can be set before the component's enable
        // step runs.
        holderObject.SetActive(false);
        var holder = holderObject.AddComponent<CreateBooleanHandle>();
        Set(holder, "HandleManager", manager);
        Assert.False(manager.IsOverriden);

        holderObject.SetActive(true);
        Assert.True(manager.IsOverriden);
        holder.enabled = false;
        Assert.False(manager.IsOverriden);
        holder.enabled = true;
        Assert.True(manager.IsOverriden);
    }
}
