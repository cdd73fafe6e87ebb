// Stand-in of the Zenject container, written for this game: the standard installer adds no bindings here.
using System.Collections.Generic;

namespace ModestTree.Zenject
{
    public class StandardUnityInstaller : IInstaller
    {
        public DiContainer Container { get; set; }

        public void InstallBindings()
        {
        }

        public IEnumerable<ZenjectResolveException> ValidateSubGraphs()
        {
            yield break;
        }
    }
}
