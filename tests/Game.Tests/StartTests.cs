using ModestTree.Zenject;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void BootSceneBuildsTheContainerAndASecondInitializerDestroysItself()
    {
        Application.RegisterScene("Boot", () => new GameObject("GameInitializer").AddComponent<GameInitializer>());
        Application.LoadLevel("Boot");
        Engine.Step(0.02f);
        var container = SuperInjector.AppContainer;
        Assert.Same(container.Resolve<IPinballPurchaseManager>(), container.Resolve<PinballPurchaseManager>(new InjectContext { ParentType = typeof(PinballMarketManager) }));
        Assert.NotNull(container.Resolve<IPinballMarketService>());
        var second = new GameObject("GameInitializer").AddComponent<GameInitializer>();
        Engine.Step(0.02f);
        Assert.False(second.gameObject);
        Assert.Empty(Engine.Exceptions);
    }
}
