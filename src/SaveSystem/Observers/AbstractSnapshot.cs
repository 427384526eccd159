/*
 * Base class for save snapshots, each of which serializes itself to a string through GetData.
 */
namespace SaveSystem.Observers
{
    public abstract class AbstractSnapshot
    {

        public abstract string GetData();

    }
}
