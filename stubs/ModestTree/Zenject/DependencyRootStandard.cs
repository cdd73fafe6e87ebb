// Stand-in of the Zenject container, written for this game: a dependency root that owns nothing.
namespace ModestTree.Zenject
{
    public class DependencyRootStandard : IDependencyRoot
    {
        public void Start()
        {
        }

        public void Dispose()
        {
        }
    }
}
