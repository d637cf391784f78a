/*
 * Fixes the generic locator's type argument to DataOptions so it can be used without one.
 */
namespace GameFramework
{
    public class GameServiceLocator : GameServiceLocator<DataOptions>
    {

    }
}
